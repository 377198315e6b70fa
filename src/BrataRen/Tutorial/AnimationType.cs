namespace BrataRen.Tutorial
{
	public enum AnimationType
	{
		MOVE,
		SCALE
	}
} // end namespace BrataRen.Tutorial
