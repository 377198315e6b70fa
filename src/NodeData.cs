/*
 * Serializable 2D position; ShallowCopy is a memberwise clone of both floats.
 */
using System;

[Serializable]
public class NodeData {
	public float posX, posY;

	public NodeData() {
		
	}

	public NodeData ShallowCopy () {
		NodeData copy = (NodeData)this.MemberwiseClone ();
		return copy;
	}
}
