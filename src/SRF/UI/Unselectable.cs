/*
 * Keeps this object from staying selected. OnSelect only sets a flag, and the next Update clears
 * the EventSystem selection if it is still this object.
 */
namespace SRF.UI
{
	using UnityEngine;
	using UnityEngine.EventSystems;

	[AddComponentMenu("SRF/UI/Unselectable")]
	public sealed class Unselectable : SRMonoBehaviour, ISelectHandler
	{
		private bool _suspectedSelected;

		public void OnSelect(BaseEventData eventData)
		{
			// NOTE: this bypasses a bug in unity
			// https://fogbugz.unity3d.com/default.asp?610366_ftao0881hb3creea
			_suspectedSelected = true;
		}

		private void Update()
		{
			if (!_suspectedSelected)
			{
				return;
			}

			// The check avoids clearing a selection that has already moved to another object.
			if (EventSystem.current.currentSelectedGameObject == CachedGameObject)
			{
				EventSystem.current.SetSelectedGameObject(null);
			}

			_suspectedSelected = false;
		}

	}
}
