using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace b3Framework 
{
	[System.Serializable]
	public class b3Screen : b3Base 
	{
		/// <summary>
		/// Screens register by GameObject name in Awake; a visible screen at startup becomes the
		/// current one.
		/// </summary>
		private static Dictionary<string,b3Screen> allScreenNames = new Dictionary<string, b3Screen>();

		static string currentScreen;
		private string screenName;

		protected override void Awake() {
			base.Awake();
			//Register the screenName
			screenName = this.gameObject.name;
			
			if( isVisible ){
				currentScreen = screenName;
			}
			
			// A duplicate name replaces the earlier entry, so only the last screen with that name
			// can be reached.
			if(allScreenNames.ContainsKey( screenName ))
			{
				b3Log.Log( "!!!!!!!!!!!!Screen name:" + screenName + " already exist!!!!!!!!!!!!" );
				allScreenNames.Remove( screenName );
			}	
			allScreenNames.Add( screenName, this );	
		}
		
		/*
		 * get name 
		 * static function used to retreive the script screen  
		 */
		public static b3Screen get( string name ){	return allScreenNames[name]; }

		public void ShowScreen()
		{
			if (currentScreen == screenName) return;
			
			ShowScreen( delegate(){});
		}
		
		/// <summary>
		/// Hides the current screen before showing this one; showing the current screen again does
		/// nothing and skips the callback.
		/// </summary>
		public void ShowScreen(UnityAction callback)
		{
			if (currentScreen == screenName) return;
			if( currentScreen != null && currentScreen != screenName ){ get( currentScreen ).PlayOut(); }	
			PlayIn( callback );	
			currentScreen = screenName;
		}
		
		public static string CurrentScreen ()
		{
			return currentScreen;
		}

		/// <summary>
		/// Clears currentScreen too, so the next screen shown hides no screen that is gone.
		/// </summary>
		public static void ClearScreenNames() {
			allScreenNames.Clear();
			currentScreen = null;
		}
	}
}
