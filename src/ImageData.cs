/*
 * Serializable image entry holding a name, a layout and a Z rotation; ShallowCopy also clones the
 * layout, so copies do not share it.
 */
using System;

[Serializable]
public class ImageData
{
	public string imageName;
	public TransfomData imageTransform;

	public float rotationZ;

	public ImageData()
	{
		imageTransform = new TransfomData();
	}

	public ImageData ShallowCopy()
	{
		ImageData copy = (ImageData)this.MemberwiseClone();
		copy.imageTransform = this.imageTransform.ShallowCopy(); 
		return copy;
	}
}
