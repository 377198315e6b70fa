/*
 * Serializable layout values for position, size, anchors and pivot. A memberwise clone fully
 * copies them, since every field is a float.
 */
using System;

[Serializable]
public class TransfomData {
	public float positionX, positionY;
	public float sizeX, sizeY;
	public float anchorMaxX, anchorMaxY;
	public float anchorMinX, anchorMinY;
	public float pivotX, pivotY;

	public TransfomData()
	{
		
	}

	public TransfomData ShallowCopy()
	{
		TransfomData copy = (TransfomData)this.MemberwiseClone();
		return copy;
	}
}
