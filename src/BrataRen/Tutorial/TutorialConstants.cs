/*
 * String keys, event names and resource paths for the tutorial, grouped in nested static classes.
 */
namespace BrataRen.Tutorial
{
	public static class TutorialConstants
	{
		// Key
		public static class DBKey
		{
			/// <summary>
			/// Stored key strings; changing one leaves previously saved tutorial data under the old
			/// key.
			/// </summary>
			public const string TUTORIAL_EVENT		= "tutorialeventname";
			public const string TUTORIAL_COMPLETED	= "tutorial";
			public const string TUTORIAL_STEP		= "tutorialindex";
		}

		// Events
		public static class Event
		{
			public const string TUTORIAL_START_EVENT	= "tutorialStart";
			public const string TUTORIAL_END_EVENT		= "tutorialEnd";
			public const string STEP_END_EVENT 			= "tutorialStepEnd";
		}
		
		// Resource files
		public static class Resource
		{
			/// <summary>
			/// These paths carry no file extension.
			/// </summary>
			public const string STEP_JSON_PATH  = "TutorialData/tutorialSteps";
			public const string EVENT_JSON_PATH = "TutorialData/tutorialEvents";
		}
		
	} // end class TutorialConstants
} // end namespace BrataRen.Tutorial
