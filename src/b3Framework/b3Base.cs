/*
 * Shows and hides a Unity object by playing ordered lists of transition steps as coroutines:
 * delay, vertical scale, fade, or a slide from one screen edge. PlayIn and PlayOut store a
 * completion callback, set the state and hand the chosen list to Consume. Consume starts one
 * coroutine per step and chains each next step through a callback until the list is used up, then
 * invokes the stored callback. The steps share three things: the saved home position in
 * currentPos, the state that tells them whether to start from fixed values or from where an
 * interrupted run left off, and currentAnimation, which detects repeated calls. Awake saves the
 * home position before anything can move the object.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

namespace b3Framework {
	[System.Serializable]
	public class b3Base : MonoBehaviour {

		#region Variables & Properties



		/// <summary>
		/// Pairs each transition type with a direction, so currentAnimation can tell an In step
		/// from the matching Out step; Idle means no step is running.
		/// </summary>
		private enum b3_Animation {
			Idle,
			DelayIn, DelayOut,
			ScaleIn, ScaleOut,
			FadeIn, FadeOut,
			LeftSlideIn, LeftSlideOut,
			RightSlideIn, RightSlideOut,
			TopSlideIn, TopSlideOut,
			BottomSlideIn, BottomSlideOut
		}

		
		/// <summary>
		/// Cancelling marks a sequence started while another was running. It lasts until that whole
		/// sequence ends, so every one of its steps starts from the object's current value instead
		/// of its fixed start value.
		/// </summary>
		private enum b3_State {
			Idle,
			Animating,
			Cancelling
		}
		

		[System.Serializable]
		public enum b3_TransitionType {
			Delay,
			Scale,
			Fade,
			LeftSlide,
			RightSlide,
			TopSlide,
			BottomSlide
		}
		
		[System.Serializable]
		public struct b3_TransitionEntry {
			public b3_TransitionType Transition;
			public float Duration;
			public AnimationCurve Curve;
		}
		
		/// <summary>
		/// Played front to back, one step after another; an empty list completes at once.
		/// </summary>
		public List<b3_TransitionEntry> TransitionIn = new List<b3_TransitionEntry>();
		public List<b3_TransitionEntry> TransitionOut = new List<b3_TransitionEntry>();
		
		/// <summary>
		/// Read by Awake as the starting visibility, then kept up to date by _enable and _disable.
		/// </summary>
		public bool isVisible;
		
		private b3_State state;
		private b3_Animation currentAnimation;
		
		/// <summary>
		/// Starts as an empty delegate so Consume can invoke it without a null check.
		/// </summary>
		private UnityAction callbackFunction = delegate {
		};
		
		/// <summary>
		/// The x value is a sentinel meaning the home position has not been saved yet. savePos
		/// replaces it once, and every slide and fade uses the result as the on-screen position.
		/// </summary>
		public Vector2 currentPos = new Vector2(-987654321f, 0f);

		#endregion
		#region Time Control
		/// <summary>
		/// Saves the home position before instantHide can move the object off-screen; otherwise the
		/// off-screen spot would be stored as home.
		/// </summary>
		protected virtual void Awake() {
			savePos();
			if (isVisible)
				_enable();
			else
				instantHide();			
			}
		
		
		/// <summary>
		/// Maps a transition and a direction to its animation value; the default branch only
		/// handles values outside the declared enum.
		/// </summary>
		private b3_Animation AnimationType(b3_TransitionType transition, bool animateIn) {
			b3_Animation animation;
			switch (transition) {
			case b3_TransitionType.Delay:
				animation = animateIn ? b3_Animation.DelayIn : b3_Animation.DelayOut;
				break;
			case b3_TransitionType.Fade:
				animation = animateIn ? b3_Animation.FadeIn : b3_Animation.FadeOut;
				break;
			case b3_TransitionType.Scale:
				animation = animateIn ? b3_Animation.ScaleIn : b3_Animation.ScaleOut;
				break;
			case b3_TransitionType.TopSlide:
				animation = animateIn ? b3_Animation.TopSlideIn : b3_Animation.TopSlideOut;
				break;
			case b3_TransitionType.LeftSlide:
				animation = animateIn ? b3_Animation.LeftSlideIn : b3_Animation.LeftSlideOut;
				break;
			case b3_TransitionType.RightSlide:
				animation = animateIn ? b3_Animation.RightSlideIn : b3_Animation.RightSlideOut;
				break;
			case b3_TransitionType.BottomSlide:
				animation = animateIn ? b3_Animation.BottomSlideIn : b3_Animation.BottomSlideOut;
				break;
			default:
				animation = b3_Animation.Idle;
				break;
			}
			return animation;	
		}
		
		
		#endregion
		
		
		
		#region Screen Handlers
		/// <summary>
		/// Runs only while currentPos holds the sentinel, so later calls keep the first position
		/// seen. A RectTransform gives its anchoredPosition; otherwise the world position is stored
		/// as x and y only.
		/// </summary>
		protected void savePos() {
			if (currentPos.x == -987654321f)
				currentPos = GetComponent<RectTransform>()
					? GetComponent<RectTransform>().anchoredPosition : (Vector2)GetComponent<Transform>().position;
		}
		
		/// <summary>
		/// Puts the object straight into the end state of its Out sequence. With no Out steps it is
		/// moved past the top-right corner, by 50 units for a RectTransform and 800 for a plain
		/// Transform.
		/// </summary>
		public void instantHide() {
			savePos();
			if (TransitionOut.Count == 0)
				if (GetComponent<RectTransform>())
					GetComponent<RectTransform>().anchoredPosition =
						new Vector2(Screen.width + 50, Screen.height + 50);
				else
					GetComponent<Transform>().position = new Vector2(Screen.width + 800, Screen.height + 800);
			else {
				// Delay entries are skipped. A Scale or Fade entry is applied and stops the loop.
				// A slide entry moves the object off-screen and the loop goes on, so a later Scale
				// or Fade entry is applied as well.
				foreach (b3_TransitionEntry transitionOut in TransitionOut)
					if (transitionOut.Transition != b3_TransitionType.Delay)
						if (transitionOut.Transition == b3_TransitionType.Scale) {
							// Only the y axis is collapsed, matching the end state of _vScale.
							transform.localScale = new Vector3(1, 0, 1);
							break;
						} else if (transitionOut.Transition == b3_TransitionType.Fade) {
							// A CanvasGroup is added on demand because alpha lives there.
							if (GetComponent<CanvasGroup>() == null)
								gameObject.AddComponent<CanvasGroup>();
							GetComponent<CanvasGroup>().alpha = 0;
							break;
						} else if (GetComponent<RectTransform>())
							GetComponent<RectTransform>().anchoredPosition
								= new Vector2(Screen.width + 50, Screen.height + 50);
						else
							GetComponent<Transform>().position = new Vector2(Screen.width + 800, Screen.height + 800);
			}
			
			// Only input is turned off; the GameObject stays active.
			_disable();
			isVisible = false;
		}
		#endregion
		
		
		
		#region Animation Control
		/// <summary>
		/// Plays the In sequence with an empty callback and returns what PlayIn(callback) returns.
		/// </summary>
		public bool PlayIn() {
			return PlayIn(delegate {
			});
		}
		
		
		public bool PlayIn(UnityAction callback) {
			savePos();
			// Returns false only when the first In step is already playing, and then keeps that
			// sequence's callback. Any other running sequence is stopped and reversed from its
			// current state.
			if (state == b3_State.Idle) {
				callbackFunction = callback;
				state = b3_State.Animating;
				Consume(TransitionIn, 0, true);
			} else {
				if (state == b3_State.Animating && TransitionIn.Count > 0)
					if (currentAnimation == AnimationType(TransitionIn[0].Transition, true))
						return false;
				callbackFunction = callback;
				// Stops the running steps before the new sequence starts, so two coroutines never
				// drive the same property.
				StopAllCoroutines();
				state = b3_State.Cancelling;
				Consume(TransitionIn, 0, true);
			}
			
			return true;
		}
		
		
		public bool PlayOut() {
			return PlayOut(delegate {
			});
		}
		
		
		/// <summary>
		/// Mirrors PlayIn for the Out list. It returns false only when the first Out step is
		/// already running; otherwise it replaces the callback and reverses any running sequence
		/// from the object's current state.
		/// </summary>
		public bool PlayOut(UnityAction callback) {
			savePos();
			if (state == b3_State.Idle) {
				callbackFunction = callback;
				state = b3_State.Animating;
				Consume(TransitionOut, 0, false);
			} else {
				if (state == b3_State.Animating && TransitionOut.Count > 0)
					if (currentAnimation == AnimationType(TransitionOut[0].Transition, false))
						return false;
				callbackFunction = callback;
				StopAllCoroutines();
				state = b3_State.Cancelling;
				Consume(TransitionOut, 0, false);
			}
			
			return true;
		}
		

		/// <summary>
		/// Starts the step at index as a coroutine. The step calls nextStep when done, which
		/// advances index by one, so the list runs strictly in order. An empty list goes straight
		/// to the finishing branch, so the callback runs synchronously inside PlayIn or PlayOut and
		/// neither _enable nor _disable is called.
		/// </summary>
		private void Consume(List<b3_TransitionEntry> list, int index, bool animateIn) {
			if (index <= list.Count - 1) {
				// Enabling before each In step activates the object and its input before anything
				// moves into view.
				if (animateIn)
					_enable();
				UnityAction nextStep = delegate {
					// Out sequences turn input off after each completed step, so the object stops
					// taking input once the first Out step ends.
					if (!animateIn)
						_disable();
					Consume(list, index + 1, animateIn);
				};
				// Recorded before the coroutine starts, so PlayIn and PlayOut can see which step
				// is running.
				currentAnimation = AnimationType(list[index].Transition, animateIn);
				switch (list[index].Transition) {
				case b3_TransitionType.Delay:
				// Delay, and any value not listed below, just waits for the step's duration.
				default:
					StartCoroutine(_delay(list, index, nextStep));
					break;
				case b3_TransitionType.LeftSlide:
					StartCoroutine(_leftSlide(animateIn, list, index, nextStep));
					break;
				case b3_TransitionType.RightSlide:
					StartCoroutine(_rightSlide(animateIn, list, index, nextStep));
					break;
				case b3_TransitionType.TopSlide:
					StartCoroutine(_topSlide(animateIn, list, index, nextStep));
					break;
				case b3_TransitionType.BottomSlide:
					StartCoroutine(_bottomSlide(animateIn, list, index, nextStep));
					break;
				case b3_TransitionType.Fade:
					StartCoroutine(_fade(animateIn, list, index, nextStep));
					break;
				case b3_TransitionType.Scale:
					StartCoroutine(_vScale(animateIn, list, index, nextStep));
					break;
				}
			} else {
				// The stored callback is replaced by an empty one before it runs, so it cannot fire
				// twice and a sequence it starts keeps its own callback.
				state = b3_State.Idle;
				currentAnimation = b3_Animation.Idle;
				UnityAction callback = callbackFunction;
				callbackFunction = delegate {
				};
				callback();
			}
		}
		#endregion
	
	
		#region Transitions
		/// <summary>
		/// Waits until accumulated progress reaches 1, then calls the step callback, which may
		/// start the next step's coroutine from inside this one.
		/// </summary>
		private IEnumerator _delay(List<b3_TransitionEntry> list, int i, UnityAction callback) {
			float t = 0;
			while (t < 1) {
				// Counts real time a frame at a time, however timeScale is set.
				yield return null;
				t += CalcTime(list[i]);
			}
			callback();
			yield return true;
		}

		 
		/// <summary>
		/// Slides along x between the home position and a point just past the right edge, keeping
		/// the home y. Example: with Screen.width 1920 and a RectTransform, an In step runs x from
		/// 1970 to currentPos.x. When cancelling, the slide starts from the current position, so a
		/// reversed slide carries on smoothly from where it was.
		/// </summary>
		private IEnumerator _rightSlide(bool rightIn, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			int offset;
			if (GetComponent<RectTransform>())
				offset = 50;
			else
				offset = 800;
			Vector2 s = new Vector2(rightIn ? Screen.width + offset : currentPos.x, currentPos.y);
			Vector2 e = new Vector2(rightIn ? currentPos.x : Screen.width + offset, currentPos.y);
			RectTransform posRT = GetComponent<RectTransform>();
			Transform posT = GetComponent<Transform>();
			if (state == b3_State.Cancelling) {
				s = GetComponent<RectTransform>() ? posRT.anchoredPosition : (Vector2)posT.position;
			}
			
			float t = 0;
			while (t < 1) {
				// The value for the current t is set before each wait, so the first frame shows
				// the curve at 0. Assigning a Vector2 to position sets z to 0.
				if (GetComponent<RectTransform>())
					posRT.anchoredPosition = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				else
					posT.position = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			// Progress can pass 1 on the last frame without that value being drawn, so the end
			// value is set exactly, whatever the curve's last value is.
			if (GetComponent<RectTransform>())
				posRT.anchoredPosition = e;
			else
				posT.position = e;
			callback();
			yield return true;
		}

		 
		/// <summary>
		/// Mirrors _rightSlide on the left edge: the off-screen x is -(Screen.width + offset),
		/// which is -1970 for a 1920-wide screen with a RectTransform.
		/// </summary>
		private IEnumerator _leftSlide(bool leftIn, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			int offset;
			if (GetComponent<RectTransform>())
				offset = 50;
			else
				offset = 800;
			
			Vector2 s = new Vector2(leftIn ? -Screen.width - offset : currentPos.x, currentPos.y);
			Vector2 e = new Vector2(leftIn ? currentPos.x : -Screen.width - offset, currentPos.y);
			RectTransform posRT = GetComponent<RectTransform>();
			Transform posT = GetComponent<Transform>();
			if (state == b3_State.Cancelling) {
				s = GetComponent<RectTransform>() ? posRT.anchoredPosition : (Vector2)posT.position;
			}
			
			float t = 0;
			while (t < 1) {
				if (GetComponent<RectTransform>())
					posRT.anchoredPosition = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				else
					posT.position = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			if (GetComponent<RectTransform>())
				posRT.anchoredPosition = e;
			else
				posT.position = e;
			callback();
			yield return true;
		}

		
		/// <summary>
		/// Slides along y between the home position and Screen.height plus the offset, keeping the
		/// home x.
		/// </summary>
		private IEnumerator _topSlide(bool topIn, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			int offset;
			if (GetComponent<RectTransform>())
				offset = 50;
			else
				offset = 800;
			
			Vector2 s = new Vector2(currentPos.x, topIn ? Screen.height + offset : currentPos.y);
			Vector2 e = new Vector2(currentPos.x, topIn ? currentPos.y : Screen.height + offset);
			RectTransform posRT = GetComponent<RectTransform>();
			Transform posT = GetComponent<Transform>();
			if (state == b3_State.Cancelling) {
				s = GetComponent<RectTransform>() ? posRT.anchoredPosition : (Vector2)posT.position;
			}
			
			float t = 0;
			while (t < 1) {
				if (GetComponent<RectTransform>())
					posRT.anchoredPosition = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				else
					posT.position = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			if (GetComponent<RectTransform>())
				posRT.anchoredPosition = e;
			else
				posT.position = e;
			callback();
			yield return true;
		}

		
		/// <summary>
		/// Slides along y to and from -(Screen.height + offset); with Screen.height 1080 and a
		/// plain Transform that is -1880.
		/// </summary>
		private IEnumerator _bottomSlide(bool bottomIn, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			int offset;
			if (GetComponent<RectTransform>())
				offset = 50;
			else
				offset = 800;
			
			Vector2 s = new Vector2(currentPos.x, bottomIn ? (Screen.height + offset) * -1 : currentPos.y);
			Vector2 e = new Vector2(currentPos.x, bottomIn ? currentPos.y : (Screen.height + offset) * -1);
			RectTransform posRT = GetComponent<RectTransform>();
			Transform posT = GetComponent<Transform>();
			if (state == b3_State.Cancelling) {
				s = GetComponent<RectTransform>() ? posRT.anchoredPosition : (Vector2)posT.position;
			}
			
			float t = 0;
			while (t < 1) {
				if (GetComponent<RectTransform>())
					posRT.anchoredPosition = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				else
					posT.position = Vector2.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			if (GetComponent<RectTransform>())
				posRT.anchoredPosition = e;
			else
				posT.position = e;
			callback();
			yield return true;
		}

		
		/// <summary>
		/// Fades the CanvasGroup alpha between 0 and 1, or from the current alpha when cancelling.
		/// </summary>
		private IEnumerator _fade(bool fadeIn, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			float s = fadeIn ? 0 : 1;
			float e = fadeIn ? 1 : 0;
			// The object is first put back at its home position, since instantHide or an earlier
			// slide may have left it off-screen, where a fade alone would not bring it into view.
			if (GetComponent<RectTransform>())
				GetComponent<RectTransform>().anchoredPosition = currentPos;
			else
				GetComponent<Transform>().position = currentPos;
			CanvasGroup g = GetComponent<CanvasGroup>();
			if (g == null)
				g = gameObject.AddComponent<CanvasGroup>();
			if (state == b3_State.Cancelling)
				s = g.alpha;
			
			float t = 0;
			while (t < 1) {
				g.alpha = Mathf.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			g.alpha = e;
			callback();
			yield return true;
		}

		
		/// <summary>
		/// Scales only along y, between 0 and 1; x and z are set to 1 throughout, replacing any
		/// other scale on those axes. When cancelling, it starts from the current scale.
		/// </summary>
		private IEnumerator _vScale(bool scaleUp, List<b3_TransitionEntry> list, int i, UnityAction callback) {
			Vector3 s = new Vector3(1, scaleUp ? 0 : 1, 1);
			Vector3 e = new Vector3(1, scaleUp ? 1 : 0, 1);
			if (state == b3_State.Cancelling)
				s = transform.localScale;
			
			float t = 0;
			while (t < 1) {
				transform.localScale = Vector3.Lerp(s, e, list[i].Curve.Evaluate(t));
				yield return null;
				t += CalcTime(list[i]);
			}
			
			transform.localScale = e;
			callback();
			yield return true;
		}

		
		/// <summary>
		/// Activates the GameObject and, if a CanvasGroup exists, restores raycast blocking and
		/// interaction.
		/// </summary>
		private void _enable() {
			gameObject.SetActive(true);
			CanvasGroup t = gameObject.GetComponent<CanvasGroup>();
			if (t != null) {
				t.blocksRaycasts = true;
				t.interactable = true;
			}
			isVisible = true;
		}
		
		
		/// <summary>
		/// Turns off input through the CanvasGroup if one exists; without one only isVisible
		/// changes. The GameObject is never deactivated here.
		/// </summary>
		private void _disable() {
			CanvasGroup t = gameObject.GetComponent<CanvasGroup>();
			if (t != null) {
				t.blocksRaycasts = false;
				t.interactable = false;
			}
			isVisible = false;
		}


		/// <summary>
		/// Unscaled deltaTime makes progress follow real time, even while timeScale is 0. Example:
		/// Duration 0.5 at 60 fps adds about 0.033 per frame, finishing in about 30 frames.
		/// Duration 0 finishes after one frame.
		/// </summary>
		private float CalcTime(b3_TransitionEntry e) {
			return Time.unscaledDeltaTime / e.Duration;
		}
		
		#endregion
	}
}
