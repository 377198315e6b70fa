using System;

[Serializable]
public class TransformData {
	public float positionX, positionY;
	public float sizeX, sizeY;
	public float anchorMaxX, anchorMaxY;
	public float anchorMinX, anchorMinY;
	public float pivotX, pivotY;

	public TransformData()
	{
		
	}

	/// <summary>
	/// Every field is a float, so the memberwise copy is fully independent.
	/// </summary>
	public TransformData ShallowCopy()
	{
		TransformData copy = (TransformData)this.MemberwiseClone();
		return copy;
	}
}
