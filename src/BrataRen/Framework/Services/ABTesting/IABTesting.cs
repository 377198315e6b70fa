using Newtonsoft.Json.Linq;

using System;

namespace BrataRen.Framework.Services.ABTesting
{
	/// <summary>
	/// Determines if a test can be entered
	/// </summary>
	/// <returns><c>true</c> if the test can be entered, <c>false</c> otherwise.</returns>
	public delegate bool TestEntryChecker();

	/// <summary>
	/// Determines if a variant is valid based on some other criteria available at the time of evaluation
	/// </summary>
	/// <returns><c>true</c> if the variant is deemed valid to use, <c>false</c> otherwise.</returns>
	/// <param name="variant">Variant.</param>
	public delegate bool VariantValidationHandler( JObject variant);

	/// <summary>
	/// Handler for OnEnterTest; receives the test the client has just entered.
	/// </summary>
	public delegate void TestEntryHandler( GABTest test);

	public interface IABTesting : IProvider
	{
		/// <summary>
		/// Occures when the client has entered an A/B test
		/// </summary>
		event TestEntryHandler OnEnterTest;

		/// <summary>
		/// Null when no test has been entered; read hasActiveTest before taking its Value.
		/// </summary>
		Nullable<GABTest> activeTest { get; }

		bool hasActiveTest { get; }

		// Determines if we are allowed to attempt to request a test
		bool CanRequestTest();

		/// <summary>
		/// Request any avaiable tests. The callback is invoked when the request has completed.
		/// </summary>
		void RequestTest( Action completionCallback);
	}
}
