/*
 * Exposes a HighlightType chosen in the Unity inspector through a read-only getter.
 */
using UnityEngine;

namespace BrataRen.Tutorial {
	public class HighlightTypeScript : MonoBehaviour
	{
		[SerializeField]
		private HighlightType type;

		public HighlightType GetHighlightType () {
			return type;
		}
	}
}
