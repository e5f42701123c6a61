/*
 * A b3Layout that drives a dialog built from child objects named Title and Box. It sizes the box
 * as a percentage of the screen, scales and moves the title to match, spreads added buttons along
 * the bottom of the box, and instantiates content prefabs from Resources. Init must have found
 * Title and Box before the sizing, title and button methods run; Awake ensures this. Child
 * b3Layouts that use this modal as their reference read BoxDimensions for their width and height.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

namespace b3Framework
{
	public class b3Modal : b3Layout
	{
		private tk2dTextMesh title;
		private tk2dSlicedSprite box;
		private int buttonCount;
		private int loopCount;

		public float widthScale = 100;
		public float heightScale = 100;

		public List<b3Button> modalButtons = new List<b3Button> ();

		private Transform layoutParent;
		private float titleTopMargin;

		public enum ModalLayouts {Layout1, Layout2, Layout3};

		private void Awake ()
		{
			Init ();
		}

		/// <summary>
		/// The title null check makes repeat calls do nothing. titleTopMargin keeps the prefab's
		/// original margin, so later title moves add to that base instead of compounding.
		/// </summary>
		public void Init ()
		{
			if (title == null) {
				title = this.transform.FindChild ("Title").GetComponent<tk2dTextMesh> ();
				box = this.transform.FindChild ("Box").GetComponent<tk2dSlicedSprite> ();
				titleTopMargin = title.GetComponent<b3Layout> ().topMargin;
				buttonCount = 0;
			}
		}
		
		public void SetTitle (string theTitle)
		{
			title.text = theTitle;
		}

		public void UpdateTitlePosition ()
		{
			// Example: a base margin of 5 and heightScale 80 give a top margin of 5.8.
			title.GetComponent<b3Layout> ().topMargin = titleTopMargin + heightScale / 100;
			title.GetComponent<b3Layout>().UpdatePosition();
		}

		public void Refresh ()
		{
			// Any width scale above 1 collapses both scales to 0.01; values of 1 or below are left
			// as they are.
			if (widthScale > 1) {
				widthScale = 0.01f;
				heightScale = 0.01f;
			}
		}

		/// <summary>
		/// Width and height are percentages of the screen: an actual width of 20 and width 50 give
		/// a box 10 wide, and height 80 scales the title to 0.8.
		/// </summary>
		public void SetSize (float width, float height)
		{
			widthScale = width;
			heightScale = height;

			if (anchorToNative) {			
				box.dimensions = new Vector2 (b3Core.nativeScreenWidth * width / 100, b3Core.nativeScreenHeight * height / 100);			
			} else {
				box.dimensions = new Vector2 (b3Core.actualScreenWidth * width / 100, b3Core.actualScreenHeight * height / 100);
			}
			
			title.scale = new Vector3 (1f * height / 100, 1f * height / 100, title.scale.z);
			UpdateTitlePosition ();
		}

		/// <summary>
		/// Before Init has found Box, this reports the full actual screen size.
		/// </summary>
		public Vector2 BoxDimensions ()
		{
			if (box == null) {
				return new Vector2 (b3Core.actualScreenWidth, b3Core.actualScreenHeight);
			}
			
			return new Vector2 (box.dimensions.x, box.dimensions.y);
		}

		public void AdjustMargin (Vector3 margin)
		{
			transform.Translate (new Vector3 (b3Core.actualScreenWidth * (margin.x / 100), b3Core.actualScreenHeight * (margin.y / 100), 0));
		}

		public void AddButton (string resourcePath, string title, float width, float height, System.Action action, b3Button.ButtonAnchors anchor = b3Button.ButtonAnchors.CenterMiddle)
		{
			b3Button newButton = Instantiate (Resources.Load<b3Button> (resourcePath));	
			modalButtons.Add (newButton);
			newButton.transform.SetParent (transform);
			newButton.SetupButton (title, width, height, action);
			// Every add lays out all buttons again, because each button's position depends on the
			// total count.
			CalculateButtonCount ();
		}

		public int CalculateButtonCount ()
		{
			buttonCount = modalButtons.Count;
			// buttonCount is set before SetButtonLayout because the spacing divides by it.
			SetButtonLayout ();
			return buttonCount;
		}

		public void CreateContent (ModalLayouts ml , string spriteName, string textContent) {
			tk2dSprite tMeshImage = Instantiate(Resources.Load<tk2dSprite>("Prefabs/ImageTemplate"));
			tMeshImage.transform.SetParent(transform);
			tMeshImage.name = spriteName;
			tMeshImage.scale = title.scale;
			tMeshImage.SetSprite(spriteName);
			
			b3Layout tMeshImageLayout = tMeshImage.gameObject.GetComponent<b3Layout>();
			
			// Lightbeam instantiation
			tk2dSprite tLightbeamImage = Instantiate(Resources.Load<tk2dSprite>("Prefabs/ImageTemplate"));
			tLightbeamImage.SetSprite("Spinning_light_beams");
			tLightbeamImage.name = "Light Beam";
			tLightbeamImage.scale = tMeshImage.scale * .4f;
			tLightbeamImage.transform.SetParent(tMeshImage.transform);
			
			tLightbeamImage.transform.localPosition = Vector3.zero;
			
			Animator tLightbeamImageAnimator = tLightbeamImage.gameObject.AddComponent<Animator>();
			tLightbeamImageAnimator.runtimeAnimatorController = Resources.Load("Animations/LightBeam") as RuntimeAnimatorController;
			
			tk2dTextMesh tTextMesh = Instantiate(Resources.Load<tk2dTextMesh>("Prefabs/TextTemplate"));
			tTextMesh.transform.SetParent(transform);
			tTextMesh.scale = title.scale*.75f;
			tTextMesh.name = "Text";
			tTextMesh.text = textContent;
			tTextMesh.wordWrapWidth = (int) (tTextMesh.wordWrapWidth*.75f);
			
			b3Layout tTextMeshLayout = tTextMesh.gameObject.GetComponent<b3Layout>();
			
			// For Layout3 or any other value, the templates keep the anchors and margins from
			// their prefabs. These settings take effect when each template's b3Layout Start calls
			// UpdatePosition, which happens after this method returns. The modal is then their
			// reference, so they are placed within its box.
			switch (ml)
			{
				case ModalLayouts.Layout1:
				tMeshImageLayout.anchor = b3Layout.AnchorPositions.LeftMiddle;
				tMeshImageLayout.leftMargin = 15;
				tTextMeshLayout.anchor = b3Layout.AnchorPositions.RightMiddle;
				tTextMeshLayout.rightMargin = 35;
				break;
				
				
				case ModalLayouts.Layout2:
				tMeshImageLayout.anchor = b3Layout.AnchorPositions.CenterTop;
				tMeshImageLayout.topMargin = 35;
				tTextMeshLayout.anchor = b3Layout.AnchorPositions.CenterBottom;
				tTextMeshLayout.bottomMargin = 35;
				break;
			}
		}

		public void CreateLayout1(string image, string text, bool spinningBeams) 
		{
			GameObject pfLayout1 = Instantiate(Resources.Load<GameObject>("Prefabs/Modal/Layout1"));
			
			tk2dSprite sImage = pfLayout1.transform.FindChild("Image").GetComponent<tk2dSprite>();
			sImage.SetSprite(image);
			sImage.transform.FindChild("SpinningBeams").gameObject.SetActive(spinningBeams);

			tk2dTextMesh tTextMesh = pfLayout1.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
			tTextMesh.text = text;
			
			// Scale is set before SetParent, which keeps the world transform by default, so this
			// value acts as a world scale for the content.
			pfLayout1.transform.localScale = title.scale/1.5f;
			
			pfLayout1.transform.SetParent(transform);
			pfLayout1.transform.localPosition = Vector3.zero;
		}

		public void CreateLayout2() 
		{
			GameObject pfLayout2 = Instantiate(Resources.Load<GameObject>("Prefabs/Modal/Layout2"));
			
			pfLayout2.transform.localScale = title.scale/1.5f;
			pfLayout2.transform.SetParent(transform);
		}

		public void SetButtonLayout ()
		{
			loopCount = 0;
			foreach (b3Button button in modalButtons) {
				loopCount ++;		
				// NoAnchor makes b3Layout.UpdatePosition leave the position set here alone.
				button.anchor = b3Layout.AnchorPositions.NoAnchor;
				// Spacing example for a box 100 wide: a single button lands at x 0. Two buttons
				// land at about -20.1 and 20.1, since -48.3 + 96.6·i/3 is then scaled by 1.25. y
				// is a fixed -height/2.13, near the bottom edge.
				button.transform.localPosition = new Vector3 ((-box.dimensions.x / 2.07f + (box.dimensions.x / 1.035f) * loopCount / (buttonCount + 1)) * 1.25f, -box.dimensions.y / 2.13f, button.transform.localPosition.z);
			}
		}
		
		public void DestroyButtons () 
		{
			foreach (b3Button button in modalButtons) {
				Destroy (button.gameObject);
			}
			// Destroy takes effect at the end of the frame, but the list is cleared now, so the
			// next AddButton counts from zero.
			modalButtons.Clear ();
		}
	}
}
