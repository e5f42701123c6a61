/*
 * Static helpers that load a scene by name, strip spaces from a string, and read or write a
 * property by name through reflection.
 */
using UnityEngine;
using System;

namespace b3Framework
{
	[Serializable]
	public class b3Lib : ScriptableObject
	{
	
		/// <summary>
		/// Loads level by name.
		/// </summary>
		public static void LoadLevel (string name) 
		{
			Application.LoadLevel(name);
		}
		
		/// <summary>
		/// Removes spaces from a string.
		/// </summary>
		public static string RemoveSpaces(string stringValue) 
		{
			return stringValue.Replace(" ", string.Empty);
		}
		
		/// <summary>
		/// Despite its name, this sets a property. It builds a fresh T with its parameterless
		/// constructor and assigns the property on that new object, which is not returned.
		/// </summary>
		public static void CallMethod<T>(string methodName, object value, object[] index) 
		{
			T c = Activator.CreateInstance<T> ();
			c.GetType().GetProperty(methodName).SetValue(c, value, index);
		}
		
		/// <summary>
		/// Reads a static property, since the target passed is null.
		/// </summary>
		public static object CallMethod<T>(string methodName, object[] index) 
		{
			return typeof(T).GetProperty(methodName).GetValue(null, index);
		}
		
	}
}
