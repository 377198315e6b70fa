/*
 * Serializable text entry holding a string, a layout and a font size; ShallowCopy also clones the
 * layout so copies stay independent.
 */
using System;

[Serializable]
public class TextData {
	public string textString;
	public TransfomData textTransform;

	public float fontSize;

	public TextData()
	{
		textTransform = new TransfomData();
	}

	public TextData ShallowCopy()
	{
		TextData copy = (TextData)this.MemberwiseClone();
		copy.textTransform = this.textTransform.ShallowCopy(); 
		return copy;
	}
}
