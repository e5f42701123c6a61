/*
 * ScriptableObject asset that holds a list of named sheets. Each sheet is a list of rows with
 * title, background, cost, currency flag, state and action.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Entity_Levels : ScriptableObject
{
	[Serializable]
	public class Sheet
	{
		public string	name				= string.Empty;
		public List<Param> list				= new List<Param>();
	}

	[Serializable]
	public class Param
	{
		public string	Title;
		public string	Background;
		public float	Cost;
		public bool		isCurrency;
		public string	State;
		public string	Action;
	}

	public List<Sheet> sheets = new List<Sheet>();
}
