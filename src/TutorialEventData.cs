/*
 * Serializable tutorial event definition with a name, info, tutorial name, predefined index,
 * editor visibility flag and node position. ShallowCopy clones the node position as well.
 */
using System;

[Serializable]
public class TutorialEventData {
	public string eventName;
	public string eventInfo;
	public string tutorialName;
	public int predefinedEventIndex;

	public bool isHiddenInEditor;

	public NodeData nodeData;

	public TutorialEventData () {
		nodeData = new NodeData ();
	}

	public TutorialEventData ShallowCopy () {
		TutorialEventData copy = (TutorialEventData)this.MemberwiseClone ();
		copy.nodeData = this.nodeData.ShallowCopy ();
		return copy;
	}
}
