/*
 * Localization contract, generic over the language type: strings are looked up by any enum key,
 * optionally with a fallback, and language changes raise an event.
 */
using BrataRen.Framework.Services.Database;

using System;

namespace BrataRen.Framework.Services.Localization
{
	public interface ILocalization<TLanguageType> : IProvider
	{
		event EventHandler	OnLanguageChange;

		TLanguageType	activeLanguage{ get; }
		TLanguageType[]	availableLanguages{ get; }

		string	GetString( Enum key);

		string	GetString( Enum key, string defaultString);

		void	ChangeLanguage( TLanguageType language);
	}
}
