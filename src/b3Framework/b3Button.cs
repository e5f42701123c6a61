/*
 * Sets up a tk2d UI button. On Awake it finds the ButtonGraphic child and its Text, derives on and
 * off colours, and, depending on buttonType, registers a click action that either shows another
 * screen or sends a message to a target object. Click actions are added through SetAction, which
 * records each one so that ClearActions can later unsubscribe exactly those. GraphicChanger
 * separately hooks the press and release events to recolour targetSprite or swap its sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace b3Framework {
	public class b3Button : b3Layout {

		#region Variables

		/// <summary>
		/// Text colours are copied from the Text child, with alpha forced to 1 and 0.25; the
		/// graphic colours are opaque white and fully transparent white.
		/// </summary>
		protected Color onColour, offColour, graphicColourOff, graphicColourOn;
		public ButtonType buttonType = ButtonType.None;
		public ButtonGraphicChanger buttonGraphicChanger = ButtonGraphicChanger.None;
		/// <summary>
		/// Name passed to b3Screen.get when a ScreenTransition button is clicked.
		/// </summary>
		public string nextScreen;
		public tk2dTextMesh buttonText;
		public tk2dSlicedSprite graphicSliced;
		public tk2dSprite graphic;

		//For button changers
		public GameObject targetSprite;
		public string normalSprite,highlightedSprite,pressedSprite;
		public Color normalColour = new Color(1f,1f,1f,1f), highlightedColour = new Color(1f,1f,1f,0.5f), pressedColour = new Color(1f,1f,1f,1f);

		//Transition button events
		public GameObject target;
		/// <summary>
		/// Method names sent to target through SendMessage; an empty name sends nothing.
		/// </summary>
		public string BeforeTransitionMethodName = string.Empty;
		public string AfterTransitionMethodName = string.Empty;
		public string OnReleaseMethodName = string.Empty;
		public List<tk2dSprite> otherGraphics;
		public int otherGraphicCount;

		/// <summary>
		/// Every action added through SetAction, kept so ClearActions can remove them from OnClick.
		/// </summary>
		List<System.Action> buttonActions = new List<System.Action>();
		tk2dSprite targetNormal;
		tk2dSlicedSprite targetSliced;

		public enum ButtonType {
			None,
			ScreenTransition,
			EventButton,
			PurchaseItem
		}

		public enum ButtonGraphicChanger {
			None,
			Colour,
			Image
		}

		public enum ButtonAnchors {
			BottomMiddle,
			CenterMiddle,
			TopMiddle
		}
	
		#endregion
	
		#region Start

		/// <summary>
		/// Looks up the tk2dUIItem on every access rather than caching it.
		/// </summary>
		public tk2dUIItem button {
			get { return transform.GetComponent<tk2dUIItem>();} 
		}


		void Awake ()
		{
			// A sliced sprite on ButtonGraphic takes priority; otherwise the plain sprite is used.
			if (button.transform.FindChild ("ButtonGraphic").GetComponent<tk2dSlicedSprite> () != null) {
				graphicSliced = button.transform.FindChild ("ButtonGraphic").GetComponent<tk2dSlicedSprite> ();
			} else {
				graphic = button.transform.FindChild ("ButtonGraphic").GetComponent<tk2dSprite> ();
			}

			//Do Button Text
			if (graphic != null && graphic.transform.FindChild ("Text")) {
				buttonText = graphic.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ();
				onColour = buttonText.color;
				offColour = buttonText.color;
			}
			if (graphicSliced != null && graphicSliced.transform.FindChild ("Text")) {
				buttonText = graphicSliced.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ();
                onColour = buttonText.color;
                offColour = buttonText.color;
			}

			graphicColourOn = Color.white;
			graphicColourOff = Color.white;
			graphicColourOff.a = 0f;

			onColour.a = 1f;
			offColour.a = 0.25f;

			switch (buttonType) {
			case ButtonType.ScreenTransition:
                // The before message is sent at click time; the after message and the screen log
                // are sent only once ShowScreen calls back.
                SetAction(delegate
                {
                    if (BeforeTransitionMethodName != string.Empty)
                        DoSendMessage(BeforeTransitionMethodName);

                    b3Screen.get(nextScreen).ShowScreen(delegate
                    {
                        if (AfterTransitionMethodName != string.Empty)
                            DoSendMessage(AfterTransitionMethodName);
                        LogScreen();
                    });
                },false);
				break;
			case ButtonType.EventButton:
				SetAction(delegate {
					if(OnReleaseMethodName != string.Empty)
						DoSendMessage(OnReleaseMethodName);
				},false);
				break;
			case ButtonType.PurchaseItem:
				break;
			default:
				break;
			}
            GraphicChanger();
            // Hook for subclasses, run after all other setup in Awake.
            AwakeEx();
		}

        protected virtual void AwakeEx()
        {

        }

		public virtual void Show () {
            buttonText.color = onColour;
            graphicSliced.color = graphicColourOn;
        }
		/// <summary>
		/// With hideGraphic false, the graphic stays opaque white while the text drops to alpha
		/// 0.25.
		/// </summary>
		public virtual void Hide (bool hideGraphic = true) {
			buttonText.color = offColour;
			graphicSliced.color = hideGraphic ? graphicColourOff : graphicColourOn;
		}


        private void DoSendMessage(string methodName)
        {
            // RequireReceiver makes Unity report an error when no component on target has the
            // method; the button itself is passed as the argument.
            if (target != null && methodName.Length > 0)
                target.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
        }
		#endregion

		#region Public Functions

		/// <summary>
		/// The text scale is height/100, so a height of 50 gives 0.5. The action is added to any
		/// existing ones rather than replacing them.
		/// </summary>
		public void SetupButton(string title, float width , float height , System.Action action) {
            buttonText.text = title;
            button.transform.localScale = Vector3.one;
			buttonText.scale = new Vector3(height/100, height/100, 1f);
			FitCollider (width, height);
			SetAction (action);
		}

		/// <summary>
		/// width and height are percentages of the current sliced size, so repeated calls compound.
		/// For example, 200 by 80 with width 50 and height 100 becomes 100 by 80, and the same call
		/// again gives 50 by 80. The BoxCollider takes the new size and keeps its depth.
		/// </summary>
		public void FitCollider (float width, float height) {
            BoxCollider c = button.GetComponent<BoxCollider>();
			graphicSliced.dimensions = new Vector3(graphicSliced.dimensions.x*width/100, graphicSliced.dimensions.y*height/100, 1f);
            c.size = new Vector3(graphicSliced.dimensions.x, graphicSliced.dimensions.y, c.size.z);
		}
			
		public void SetAction (System.Action action , bool clearPreviousActions = false) {
            if(clearPreviousActions)
                ClearActions();
			buttonActions.Add(action);
			button.OnClick += action;
		}

		public void ClearActions () {
			// Walks backwards so RemoveAt does not shift entries still to be visited.
			for (int i = buttonActions.Count - 1; i >= 0; i--) {
				button.OnClick -= buttonActions[i];
				buttonActions.RemoveAt(i);
			}
		}

		/// <summary>
		/// Does nothing unless targetSprite is set. Each call adds more OnDown and OnRelease
		/// handlers, and ClearActions does not remove these.
		/// </summary>
		public void GraphicChanger () {
			if (targetSprite != null) {
				targetSliced = targetSprite.GetComponent<tk2dSlicedSprite>();
				targetNormal = targetSprite.GetComponent<tk2dSprite>();
				switch (buttonGraphicChanger) {
				case ButtonGraphicChanger.None:
					break;
				case ButtonGraphicChanger.Colour:
					button.OnRelease += delegate {
						// A non-null targetSliced selects the sliced sprite; otherwise
						// ChangeColour colours the plain sprite.
						ChangeColour (normalColour, targetSliced != null);
					};
					button.OnDown += delegate {
						ChangeColour (highlightedColour, targetSliced != null);
					};
					break;
				case ButtonGraphicChanger.Image:
					// A plain sprite is used ahead of a sliced one, and an empty sprite name
					// leaves that event unhooked.
					if (targetNormal != null) {
						if (normalSprite != string.Empty)
							button.OnRelease += delegate {
								targetNormal.SetSprite(normalSprite);
							};
						if (highlightedSprite != string.Empty)
							button.OnDown += delegate {
								targetNormal.SetSprite(highlightedSprite);
							};
					} else if (targetSliced != null) {
						if (normalSprite != string.Empty)
							button.OnRelease += delegate {
								targetSliced.SetSprite(normalSprite);
							};
						if (highlightedSprite != string.Empty)
							button.OnDown += delegate {
								targetSliced.SetSprite(highlightedSprite);
							};
					}
					break;
				}
			}
		}

        /// <summary>
        /// Reports whatever b3Screen.CurrentScreen returns at the moment the transition callback
        /// runs.
        /// </summary>
        private void LogScreen()
        {
            b3Analytics.instance.LogScreen(b3Screen.CurrentScreen());
        }
        #endregion
		
		#region Adjustable Variables
		public Vector2 GetDimensions () {
			return graphicSliced.dimensions;
		}
		
		//Reset
		public void ResetTransition () {
			// Points the changer at the ButtonGraphic child and takes its current sprite name as
			// the normal sprite, preferring the sliced sprite found in Awake. The colours go back
			// to their declared defaults and the highlighted sprite is cleared.
			targetSprite = gameObject.transform.FindChild("ButtonGraphic").gameObject;
            if (targetSprite != null)
            {
                if (graphicSliced != null)
                {
                    targetSliced = graphicSliced;
                    normalSprite = graphicSliced.CurrentSprite.name;
                }
                else if (graphic != null)
                {
                    targetNormal = graphic;
                    normalSprite = graphic.CurrentSprite.name;
                }
            }
			normalColour = Color.white;
			highlightedColour = new Color(1f,1f,1f,0.5f);
			pressedColour = normalColour;
			highlightedSprite = string.Empty;
		}
		
		private void ChangeColour (Color colour , bool sliced) {
			if (sliced)
				targetSliced.color = colour;
			else
				targetNormal.color = colour;
			// The same colour goes to each non-null extra graphic.
			for (int i = 0; i < otherGraphics.Count; i++) {
				if (otherGraphics[i] != null)
					otherGraphics[i].color = colour;
			}
		}
		#endregion

		#region Events
		public void SimulateClick() {
			button.SimulateClick();
		}
		#endregion

		#region Getters
		/// <summary>
		/// Returns the list itself, not a copy. Editing it does not change OnClick subscriptions,
		/// but it does change what ClearActions removes.
		/// </summary>
		public List<System.Action> GetOnClickEvent() {
			return buttonActions;
		}
		#endregion
	}
}
