/*
 * Places a GameObject against a reference area using an anchor and percentage margins. The
 * reference is the nearest ancestor with a b3Layout, or the screen when there is none.
 * UpdatePosition finds that reference once and picks where its size comes from: a b3Modal's box,
 * another object's sprite bounds, or the tk2d screen size. It then offsets the object from the
 * reference's position by half that size, minus the margins and half its own sprite size. Start
 * runs it once, and callers such as b3Modal change fields and call it again.
 */
using UnityEngine;
using System;

namespace b3Framework 
{
	public class b3Layout : MonoBehaviour {
		
		public float leftMargin = 0f;
		public float rightMargin = 0f;
		public float topMargin = 0f;
		public float bottomMargin = 0f;
		
		public AnchorPositions anchor = AnchorPositions.LeftTop;
		
		public bool scaleable = false;
		public bool anchorToNative = false;
		public bool ignoreRendererSize = false;

		private float posX;
		private float posY;
		private float spriteWidth;
		private float spriteHeight;
		private float parentCenterX;
		private float parentCenterY;
		private Transform parent;
		private float width;
		private float height;
		private Vector2 boxSize;
		private Vector2 resize = new Vector2(1, 1);

		/// <summary>
		/// Starts as a no-op and is replaced the first time a reference transform is found, so
		/// later calls skip the ancestor search.
		/// </summary>
		private Action getDimensions = delegate { };
	
		public enum AnchorPositions
		{
			LeftTop,
			LeftMiddle,
			LeftBottom,
			CenterTop,
			CenterMiddle,
			CenterBottom,
			RightTop,
			RightMiddle,
			RightBottom,
			NoAnchor
		}

		private void Start() 
		{
			UpdatePosition();
		}

		private void GetScreenDimensions() 
		{
			parentCenterX = Camera.main.transform.position.x;
			parentCenterY = Camera.main.transform.position.y;

			
			if (anchorToNative) {
				width = b3Core.nativeScreenWidth;
				height = b3Core.nativeScreenHeight;
			} else {
				width = b3Core.actualScreenWidth;
				height = b3Core.actualScreenHeight;				
			}
		}

		/// <summary>
		/// When the reference is a b3Modal, its box size is used rather than its renderer bounds.
		/// </summary>
		private void GetB3LayoutDimensions() {
			if (parent.transform.GetComponent<b3Modal>()) {
				boxSize = parent.transform.GetComponent<b3Modal>().BoxDimensions();
				parentCenterX = parent.position.x;
				parentCenterY = parent.position.y;
				width = boxSize.x;
				height = boxSize.y;

			} else {
				Bounds o = b3Core.GetSpriteBounds(parent.gameObject);
				parentCenterX = o.center.x;
				parentCenterY = o.center.y;
				width = o.size.x;
				height = o.size.y;	
			}
		}
		
		public void UpdatePosition() 
		{
			if (anchor != AnchorPositions.NoAnchor) {
			
				if (!scaleable) {
					resize = new Vector2(1, 1);
				}
				
				// Without Camera.main the search is skipped and getDimensions stays as it was, so
				// width and height keep their previous values.
				if (parent == null && Camera.main != null) {
					
					parent = FindLayoutTransform();
					if (parent.GetComponent<b3Layout>()) {
						getDimensions = GetB3LayoutDimensions;
					} else {
						getDimensions = GetScreenDimensions;
					}
				}
				
				getDimensions();

				if (!ignoreRendererSize) {
					Bounds o = b3Core.GetSpriteBounds(this.transform.gameObject);
					spriteWidth = o.size.x / 2;
					spriteHeight = o.size.y / 2;
				} else {
					spriteWidth = 0;
					spriteHeight = 0;
				}
				
				// Set posX
				if (anchor == AnchorPositions.LeftTop || anchor == AnchorPositions.LeftMiddle || anchor == AnchorPositions.LeftBottom) {
					// Worked example: width 10, leftMargin 10 and sprite half-width 1 give 1 - (5
					// - 1) = -3. The sprite's left edge then sits at -4, one unit (10%) in from
					// the reference's left edge at -5.
					posX = spriteWidth - (width / 2 - width * leftMargin / (100 * resize.x));
				} else if (anchor == AnchorPositions.CenterTop || anchor == AnchorPositions.CenterMiddle || anchor == AnchorPositions.CenterBottom) {
					posX = 0;
				} else {
					posX = width / 2 - width * rightMargin / (100 * resize.x) - spriteWidth;
				}

				// Set posY
				if (anchor == AnchorPositions.LeftBottom || anchor == AnchorPositions.CenterBottom || anchor == AnchorPositions.RightBottom) {
					posY = spriteHeight - (height / 2 - height * bottomMargin / (100 * resize.y));
				} else if (anchor == AnchorPositions.LeftMiddle || anchor == AnchorPositions.CenterMiddle || anchor == AnchorPositions.RightMiddle) {
					posY = 0;
				} else {
					posY = height / 2 - height * topMargin / (100 * resize.y) - spriteHeight;
				}
				
				// The offset is applied around the reference transform's position, not around the
				// bounds centre or camera centre gathered earlier.
				if (parent != null) {
					parentCenterX = parent.position.x;
					parentCenterY = parent.position.y;

					this.transform.position = new Vector3(posX + parentCenterX, posY + parentCenterY, this.transform.position.z);
				}
			}
		}
	
		/// <summary>
		/// Walks up from the direct parent and returns the first ancestor that has a b3Layout, also
		/// storing it in parent. If no ancestor has one, it returns the topmost ancestor. Only an
		/// object with no parent gets the main camera's transform.
		/// </summary>
		public Transform FindLayoutTransform() {
			Transform x = this.transform.parent;
			
			while (x != null){
				if (x.GetComponent<b3Layout>() != null) {
					parent = x;
					break;
				} else if (x.parent) {
					x = x.parent;
				} else {
					break;	
				}
			}
			
			if (x == null && Camera.main != null) {
				x = Camera.main.transform;
			}
			return x;
		}
	}
}
