namespace BrataRen.Tutorial
{
	public enum HighlightType
	{
		CIRCLE,
		SQUARE
	}
} // end namespace BrataRen.Tutorial
