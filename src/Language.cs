public enum Language
{
	/// <summary>
	/// NONE comes first, so it is the default value of an unset Language.
	/// </summary>
	NONE,
	DE,	// de
	EN,	// en
	ES,	// es
	FR,	// fr
	IT,	// it
	PT_BR,	// pt_br
	RU,	// ru
	TR	// tr
}
