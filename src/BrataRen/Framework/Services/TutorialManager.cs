/*
 * Loads tutorial step and event definitions from JSON text assets under Resources when Start runs.
 * Keeps the current and previous step in memory. Reads and writes tutorial progress flags through
 * GameServices.DB. Start must run before GetTutorialEventData, which loops over the loaded event
 * array.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services
{
	public class TutorialManager : IProvider, IService
	{
		TutorialStepData[] tutorialStepData;
		TutorialEventData[] tutorialEventData;

		TutorialStepData prevStepData;
		TutorialStepData currentStepData;

		public void Awake()
		{
			
		}

		public void Start()
		{
			LoadTutorialData ();
		}

		void LoadTutorialData ()
		{
			TextAsset stepsTextAsset = Resources.Load<TextAsset>("TutorialData/tutorialSteps");
			// Resources.Load returns null when the asset is absent, so a missing file makes
			// loading fail here with an exception.
			tutorialStepData = JsonConvert.DeserializeObject<TutorialStepData[]>(stepsTextAsset.text);

			TextAsset eventsTextAsset = Resources.Load<TextAsset>("TutorialData/tutorialEvents");
			tutorialEventData = JsonConvert.DeserializeObject<TutorialEventData[]>(eventsTextAsset.text);
		}

		public TutorialStepData[] GetTutorialStepDatas () {
			return tutorialStepData;
		}

		public void SetCurrentTutorialStepData (TutorialStepData stepData) {
			// The old current step is captured before it is overwritten; on the first call the
			// previous step becomes null.
			prevStepData = currentStepData;

			currentStepData = stepData;
		}

		public TutorialStepData GetCurrentTutorialStepData () {
			return currentStepData;
		}

		public TutorialStepData GetPrevTutorialStepData () {
			return prevStepData;
		}

		public TutorialEventData GetTutorialEventData (string eventName) {
			// Linear scan where the first matching entry wins, so duplicate names return the
			// earliest one; no match falls through to null.
			for (int i = 0; i < tutorialEventData.Length; i++) {
				if (eventName.Equals (tutorialEventData [i].eventName))
					return tutorialEventData [i];
			}

			return null;
		}

		public TutorialEventData[] GetTutorialEventDatas () {
			return tutorialEventData;
		}

		public bool IsTutorialDone () {
			return GameServices.DB.GetBool ("tutorial", false);
		}

		public void SetTutorialDone () {
			GameServices.DB.SetBool ("tutorial", true, true);
		}

		public bool IsEventDone (string eventName) {
			// The flag key is built from the event name, e.g. "tutorialStart" is stored under
			// "tutorialStart_Done".
			return GameServices.DB.GetBool (eventName + "_Done", false);
		}

		public void SetEventDone (string eventName) {
			GameServices.DB.SetBool (eventName + "_Done", true, true);
		}

		public string GetTutorialEventName () {
			// With nothing saved yet, the tutorial resumes from "tutorialStart".
			return GameServices.DB.GetString ("tutorialeventname", "tutorialStart");
		}

		public void SetTutorialEventName (string eventName) {
			GameServices.DB.SetString ("tutorialeventname", eventName, true);
		}

		public void Destroy()
		{
			
		}
	}
}
