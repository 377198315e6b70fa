/*
 * Serializable description of one tutorial step: pause flag, next button, dialogue, highlight,
 * text and image entries, animated hand, tutorial image, and the event names linking steps.
 * ShallowCopy clones every nested object and array element, so edits to a copy's layouts leave the
 * original unchanged.
 */
using System;

[Serializable]
public class TutorialStepData {
	public string stepName;
	public string stepId;

	public bool isGamePaused;

	public bool isNextButtonActive;
	public TransfomData nbTransform;
	public float nbShowDelay;

	public bool isDialogue;
	public TransfomData dTransform;

	public bool isHighlight;
	public BrataRen.Tutorial.HighlightType hlType;
	public TransfomData hlTransform;

	public TextData[] textDatas;
	public ImageData[] imageDatas;

	public bool isHandActive;
	public BrataRen.Tutorial.AnimationType handAnimType;
	public TransfomData handTransform;
	public float handAnimDuration;
	public float handStartX, handStartY, handEndX, handEndY;

	public bool isTutorialImageActive;
	public ImageData tImageData;

	/// <summary>
	/// TutorialController compares the pool's event with eventTriggeredBy and then moves to
	/// eventToTrigger, or ends the step when eventToTrigger is empty.
	/// </summary>
	public string eventTriggeredBy;
	public string eventToTrigger;
	public bool isEventTriggeredByCheckpoint;

	public string stepInfo;

	public NodeData nodeData;

	/// <summary>
	/// Nested layouts are created here, but textDatas and imageDatas stay null until assigned.
	/// </summary>
	public TutorialStepData () {
		nbTransform = new TransfomData ();
		dTransform = new TransfomData ();
		hlTransform = new TransfomData ();
		handTransform = new TransfomData ();
		tImageData = new ImageData ();
		nodeData = new NodeData ();
	}

	public TutorialStepData ShallowCopy () {
		TutorialStepData copy = (TutorialStepData)this.MemberwiseClone ();

		// ShallowCopy reads the Length of both arrays, so textDatas and imageDatas must be
		// non-null; each element is cloned individually.
		copy.textDatas = new TextData[this.textDatas.Length];
		for (int i = 0; i < copy.textDatas.Length; i++) {
			copy.textDatas[i] = this.textDatas [i].ShallowCopy ();
		}

		copy.imageDatas = new ImageData[this.imageDatas.Length];
		for (int i = 0; i < copy.imageDatas.Length; i++) {
			copy.imageDatas[i] = this.imageDatas[i].ShallowCopy ();
		}

		copy.tImageData = this.tImageData.ShallowCopy ();

		copy.dTransform = this.dTransform.ShallowCopy ();
		copy.nbTransform = this.nbTransform.ShallowCopy ();
		copy.hlTransform = this.hlTransform.ShallowCopy ();
		copy.handTransform = this.handTransform.ShallowCopy ();

		copy.nodeData = this.nodeData.ShallowCopy ();
		return copy;
	}
}
