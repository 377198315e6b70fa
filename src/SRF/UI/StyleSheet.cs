/*
 * ScriptableObject mapping keys to styles through two parallel lists, where _keys[i] names
 * _styles[i]. A missing key falls back along the Parent chain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRF.UI {
	
	[Serializable]
	public class StyleSheet : ScriptableObject {

		[SerializeField]
		private List<string> _keys = new List<string>();

		[SerializeField]
		private List<Style> _styles = new List<Style>();

		[SerializeField] public StyleSheet Parent;

		public Style GetStyle(string key, bool searchParent = true)
		{
			// IndexOf returns the first match, so a duplicated key resolves to its earliest style.
			int idx = _keys.IndexOf(key);
			if (idx < 0)
			{
				if (searchParent && Parent != null)
				{
					// The recursive call uses the default searchParent, so every ancestor is
					// searched; null comes back only when none has the key.
					return Parent.GetStyle(key);
				}

				return null;
			}

			return _styles[idx];
		}
	}
}
