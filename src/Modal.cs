/*
 * Closes a modal dialog: each callback plays the modal's b3Panel out, waits until that animation
 * reports completion, then destroys the modal and deactivates the shared background. PreSelected
 * also runs information.postSelectedCallback afterwards.
 */
using UnityEngine;
using System.Collections;
using b3Framework;
using System;

#region ModalItems 

public class ModalItems {
	public string preSelectedState;
	public Action preSelectedCallback;
	public string postSelectedState;
	public Action postSelectedCallback;
}

#endregion

public class Modal : MonoBehaviour {

	#region Public
	public ModalItems information;
	public GameObject modalBGParent = null;
	#endregion

	#region Initializatin
	void Awake(){
		if (modalBGParent == null) {
			modalBGParent = GameObject.Find ("ModalBGParent");
		}
	}
	#endregion

	#region CallBacks

	public void PreSelected(GameObject modal){
		// This flag is captured by the PlayOut lambda, and WaitWhile polls !animationEnded, so the
		// destroy waits until the animation finishes.
		bool animationEnded = false;
		modal.GetComponent<b3Panel> ().PlayOut (()=>{
			animationEnded = true;
		});

		StartCoroutine (WaitAndCallback (()=> !animationEnded, () => {
			Destroy (modal);
			modalBGParent.SetActive(false);
			//perform post callback
			if(information.postSelectedCallback != null){
				information.postSelectedCallback();
			}
		}));
	}

	public void PostSelected(GameObject modal){
		bool animationEnded = false;
		modal.GetComponent<b3Panel> ().PlayOut (()=>{
			animationEnded = true;
		});
		
		// Unlike PreSelected, this runs no ModalItems callback.
		StartCoroutine (WaitAndCallback (()=> !animationEnded, () => {
			Destroy (modal);
			modalBGParent.SetActive(false);
		}));
	}

	IEnumerator WaitAndCallback(Func<bool> condition, Action callback){
		yield return StartCoroutine (b3Coroutine.WaitWhile (condition));
		callback();
	}
	#endregion
}
