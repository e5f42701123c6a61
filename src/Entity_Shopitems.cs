/*
 * ScriptableObject asset that holds named sheets of shop item rows. Each row carries tab, title,
 * description, price, currency flag, action, sprite, owned count, maximum amount, UnibillID and
 * duration.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Entity_Shopitems : ScriptableObject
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
		public string	Tab;
		public string	Title;
		public string	Description;
		public float	Price;
		public bool		isCurrency;
		public string	Action;
		public string	Sprite;
		public int		Owned;
		public int		MaxAmount;
		public string	UnibillID;
		public float	Duration;
	}

	public List<Sheet> sheets = new List<Sheet>();
}
