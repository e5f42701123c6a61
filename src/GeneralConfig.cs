/*
 * ScriptableObject asset that holds named sheets. Each row is four strings: category, framework,
 * platform and details.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GeneralConfig : ScriptableObject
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
		public string	Category;
		public string	Framework;
		public string	Platform;
		public string	Details;
	}

	public List<Sheet> sheets = new List<Sheet>();
}
