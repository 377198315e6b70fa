/*
 * Scene singleton that drives tutorial progress. PublishNextEvent moves the pool's tutorial event
 * on to the current step's next event, or publishes "tutorialStepEnd" on TutorialBus when the step
 * names none. FireEvent publishes inspector-listed event names by index. IsInsideHighlight tests
 * whether a screen point lies within the active popup highlight, shrunk by a padding.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;

namespace BrataRen.Tutorial {
	/// <summary>
	/// Publish a separate event when a task is completed.
	/// </summary>
	public class TutorialController : MonoBehaviour {
		public GameObject popup;

		public List<string> eventNames;

		private int paddingForHighlight;

		private static TutorialController instance;
		public static TutorialController Instance {
			get {
				if (instance == null) {
					// Lazy lookup covers access before this object's Awake has run.
					instance = (TutorialController)FindObjectOfType (typeof (TutorialController));
				}

				return instance;
			}
		}

		void Awake () {
			// Only the first controller registers itself; a later one does not replace it.
			if (instance == null)
				instance = this;

			paddingForHighlight = 20;
		}

		public void PublishNextEvent ()
		{
			TutorialStepData data = GameServices.TutorialManager.GetCurrentTutorialStepData ();
			// Advances only when the pool's current event is the one this step waits for and the
			// step's next event is not yet recorded as done; the triggering event is then marked
			// done.
			if (Pools.sharedInstance.game.hasTutorial && !string.IsNullOrEmpty (Pools.sharedInstance.game.tutorial.eventName) && data != null && Pools.sharedInstance.game.tutorial.eventName.Equals (data.eventTriggeredBy) && !GameServices.TutorialManager.IsEventDone (data.eventToTrigger)) {
				GameServices.TutorialManager.SetEventDone (data.eventTriggeredBy);

				//publish task completed
				if (!string.IsNullOrEmpty (data.eventToTrigger)) {
					// Stores the step's next event name in the single tutorial component.
					Pools.sharedInstance.game.ReplaceTutorial (data.eventToTrigger);
				} else {
					//publish tasks complete to move to next checkpoint and wait till you receive a step.
					TutorialBus.PublishGameEvent ("tutorialStepEnd");
				}
			}
		}

		public void FireEvent (int index)
		{
			// Indices at or past the end of the list are ignored.
			if (eventNames != null && index < eventNames.Count) {
				TutorialBus.PublishGameEvent (eventNames [index]);
			}
		}

		public bool IsInsideHighlight(Vector2 screenPosition) {
			UnityEngine.UI.Image highlightImage = popup.GetComponent<MenuSystem.TutorialPopup> ().GetActiveHighlightImage ();
			if (highlightImage != null) {
				Vector2 localPositions;
				// Overlay canvases need a null camera for the screen-to-local conversion; other
				// render modes use Camera.main.
				Camera camRef = highlightImage.GetComponentInParent<Canvas> ().renderMode == RenderMode.ScreenSpaceOverlay ? null : Camera.main;
				if (RectTransformUtility.ScreenPointToLocalPointInRectangle (highlightImage.GetComponent<RectTransform>(), screenPosition, camRef, out localPositions)) {
					Vector2 highLightSize = highlightImage.GetComponent<RectTransform> ().sizeDelta;

					// Bounds are symmetric around the local origin and inset by the padding, e.g.
					// sizeDelta 200x100 with padding 20 accepts x in [-80, 80] and y in [-30, 30].
					if (localPositions.x >= -(highLightSize.x / 2 - paddingForHighlight) && localPositions.x <= (highLightSize.x / 2 - paddingForHighlight) && localPositions.y >= -(highLightSize.y / 2 - paddingForHighlight) && localPositions.y <= (highLightSize.y / 2 - paddingForHighlight))
						return true;
				} 
			}
			return false;
		}

		public void AddEventNameData (string data) {
			if (eventNames == null) {
				eventNames = new List<string> ();
			}

			// Keeps names unique, so repeated registration leaves the index of the first entry
			// unchanged.
			if (!eventNames.Contains (data))
				eventNames.Add (data);
		}

		void Start ()
		{
		}

		void OnApplicationQuit()
		{
		}
	}
}
