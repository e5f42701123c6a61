/*
 * Keeps a static registry of panels keyed by their GameObject name, filled in Start, so any code
 * can fetch a panel with get. A fetched panel can then play its in or out transition with an
 * optional callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace b3Framework 
{
	[System.Serializable]
	public class b3Panel : b3Base 
	{
		/***************
		 * Static par 
		 */
		private static Dictionary<string,b3Panel> allPanelNames = new Dictionary<string, b3Panel>();

		private string panelName;
		
		private void Start()
		{
			//Register the panelname
			panelName = this.gameObject.name;
			
			// A duplicate name is logged and the newer panel replaces the older entry. Entries are
			// only ever replaced; this class never removes them.
			if(allPanelNames.ContainsKey( panelName ))
			{
				b3Log.Log( "!!!!!!!!!!!!Panel name:" + panelName + " already exist!!!!!!!!!!!!" );
				allPanelNames.Remove( panelName );
			}
			allPanelNames.Add( panelName, this );
		}
		
		/*
		 * get name 
		 * static function used to retreive the script panel  
		 */
		public static b3Panel get( string name){	return allPanelNames[name]; }
		
		public void ShowPanel(string t)
		{
			switch (t) 
			{
			case "Scale":
				break;
			case "Fade":
				break;
			case "LeftSlide":
				break;
			case "RightSlide":
				break;
			case "TopSlide":
				break;
			case "BottomSlide":
				break;
			}
		}
		
		public void HidePanel(string t)
		{
			switch (t) 
			{
			case "Scale":
				break;
			case "Fade":
				break;
			case "LeftSlide":
				break;
			case "RightSlide":
				break;
			case "TopSlide":
				break;
			case "BottomSlide":
				break;
			}
		}
		
		public void ShowPanel()
		{
			// An empty delegate gives PlayIn a non-null callback.
			ShowPanel( delegate(){} );
		}
		
		public void ShowPanel(UnityAction callback)
		{
			PlayIn( callback );
		}
		
		public void HidePanel()
		{
			HidePanel( delegate(){} );
		}
		
		public void HidePanel(UnityAction callback)
		{
			PlayOut( callback );
		}
		
	}
}
