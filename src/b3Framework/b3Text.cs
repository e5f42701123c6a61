/*
 * Caches this object's tk2dTextMesh and can place the object just past the right end of its
 * parent's text. SetText starts the anchoring when anchorToParentEnd is set. Each anchoring pass
 * resets local x to zero, commits the parent text, then moves right by the parent's bounds width
 * plus its character count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace b3Framework
{
	public class b3Text : MonoBehaviour {	
		
		public bool			configure;
		public bool			anchorToParentEnd;
		public int 			fontStyle;
		public string[] 	styles;
		public string[] 	data;
		private tk2dTextMesh parentText;
		public tk2dTextMesh	_textMeshRef; 
		private tk2dTextMesh text{
			get {if (_textMeshRef == null){ _textMeshRef = GetComponent<tk2dTextMesh>();}
							return _textMeshRef; } }
				
		
       	void Start(){	
			if (_textMeshRef == null){ _textMeshRef = GetComponent<tk2dTextMesh>();}
		}
		
		public void SetText(){
			if (_textMeshRef == null){ _textMeshRef = GetComponent<tk2dTextMesh>();}
			if(anchorToParentEnd){AnchorToEndOfParent();}
		}
		
		public void AnchorToEndOfParent()
		{	
			// The pass runs twice, the second 0.1 seconds later, so the position is taken again
			// once the parent text has settled.
			StartCoroutine(DelayedAnchorToEndOfParent(0f));
			StartCoroutine(DelayedAnchorToEndOfParent(.1f));
		}

		private IEnumerator DelayedAnchorToEndOfParent(float delay){
			yield return new WaitForSeconds(delay);
			if (_textMeshRef == null){ _textMeshRef = GetComponent<tk2dTextMesh>();}
			// Needs a parent transform. If that parent has no tk2dTextMesh, the pass changes
			// nothing.
			if (parentText == null){parentText = transform.parent.GetComponent<tk2dTextMesh>();}
			if(parentText != null){
				this.transform.localPosition = new Vector3(0f, (transform.localPosition.y));
				parentText.Commit();
				// For example, with a parent width of 40 and the text "Score" (5 characters), the
				// object moves 45 units along its own x axis.
				transform.Translate(
					b3Core.GetSpriteBounds(parentText.gameObject).size.x + parentText.text.Length
					, 0f, 0f);
			}
			yield return true;
		}

    }
}
