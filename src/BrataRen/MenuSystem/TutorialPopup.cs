/*
 * Runs a tutorial overlay driven by data: it listens for tutorial bus events, finds the step whose
 * trigger matches each event, lays out the highlight, next button, image, dialogue and animated
 * hand from that step's transform data, and then presents itself. While it is shown, it takes
 * LeanTouch input over from InputController and passes on only touches that fall inside the active
 * highlight, so the game underneath reacts only there. The current step is held by the
 * TutorialManager. The hand animation coroutines read it again on each pass to decide whether to
 * keep looping. The appear and disappear hooks swap the input subscriptions and the next-button
 * listener in matching pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework;
using BrataRen.Analytics;
using BrataRen.Tutorial;
using Lean;
using UnityEngine.EventSystems;
using BrataRen.PaintTower;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// As an IPointerDownHandler the popup catches presses on itself and sends them on to buttons
    /// that sit under the highlight.
    /// </summary>
    public class TutorialPopup : Menu, IPointerDownHandler
	{
        public Button nextButton;
        public Image tutorialImage;
        public GameObject dialogue;
        public GameObject hand;
		public GameObject[] highlights;
		public Image shadowImage;
		
        private int step;
        private Image activeHighlightImage;
        /// <summary>
        /// Holds at most one running hand animation, because each animation case kills and clears
        /// every entry before adding its own key; without the Clear, Add would throw on a repeated
        /// key.
        /// </summary>
        private Dictionary<AnimationType, Coroutine> animationCoroutines;
        /// <summary>
        /// The pending delayed reveal of the next button; it is killed on each new step so a reveal
        /// left from an earlier step cannot show the button.
        /// </summary>
        private Coroutine nextButtonCoroutine;
        private Image activeHighlight;
        /// <summary>
        /// The one finger whose down this popup accepted; drag and up events from any other finger
        /// are ignored until it is released or the drag leaves the highlight.
        /// </summary>
        private LeanFinger draggingFinger;
        private int paddingForHighlight;

        /// <summary>
        /// Every event name listed by the manager goes to OnTutorialStep, while "tutorialStepEnd"
        /// has its own handler; the dictionary is created here, before any step can need it.
        /// </summary>
        protected override void InitBeforeEnable()
		{
            base.InitBeforeEnable();
            TutorialEventData[] tutorialEventDatas = GameServices.TutorialManager.GetTutorialEventDatas();
            for (int i = 0; i < tutorialEventDatas.Length; i++)
            {
                TutorialBus.SubscribeGameEvent(tutorialEventDatas[i].eventName, OnTutorialStep);
            }

            TutorialBus.SubscribeGameEvent("tutorialStepEnd", OnTutorialStepEnd);
            
            animationCoroutines = new Dictionary<AnimationType, Coroutine>();
		}

		protected override void OnBeforeAppear()
		{
			base.OnBeforeAppear();
			// Added on appear and removed on disappear, so presenting the popup again does not
			// stack click handlers.
			nextButton.onClick.AddListener(OnClickNextButton);
            // The game's input handler is unsubscribed first so LeanTouch events reach the game
            // only through this popup's filtered handlers.
            InputController.Instance.UnSubscribeFromInputEvents();
            SubscribeToInputEvents();
		}

		protected override void OnAfterDisappear()
		{
			base.OnAfterDisappear();
			nextButton.onClick.RemoveAllListeners();
		}

		protected override void OnBeforeDisappear()
		{
            base.OnBeforeDisappear();
			// Undoes the pause that a step may set with a time scale of 0, so the game never stays
			// frozen after the popup closes.
			Time.timeScale = 1;
			// Reverses the swap made on appear; C# events do not dedupe, so each subscribe needs
			// exactly one matching unsubscribe.
			UnSubscribeFromInputEvents();
            InputController.Instance.SubscribeToInputEvents();
        }

        /// <summary>
        /// Asks TutorialController to publish its next event and plays the tap sound.
        /// </summary>
        private void OnClickNextButton()
		{
            TutorialController.Instance.PublishNextEvent();
            GameServices.Audio.PlayEffect("uitap", 1f, 1f, false);
        }

        /// <summary>
        /// Marks the finished event as done, clears the stored checkpoint event name, then closes
        /// the popup.
        /// </summary>
        private void OnTutorialStepEnd(string eventName)
        {
            GameServices.TutorialManager.SetEventDone(eventName);
            GameServices.TutorialManager.SetTutorialEventName(null);
            menuManager.Close<TutorialPopup>();
        }
		
		private void OnTutorialStep(string eventName)
		{
			// "tutorialEnd" closes the popup and marks the whole tutorial done before any step
			// lookup happens.
			if (eventName.Equals("tutorialEnd"))
			{
                menuManager.Close<TutorialPopup> ();
                GameServices.TutorialManager.SetTutorialDone();
				return;
			}
			
			TutorialStepData[] steps = GameServices.TutorialManager.GetTutorialStepDatas();
            // The current step is cleared before the search, so an event that matches no step
            // leaves it null and returns below, and the hand coroutines, which read it, stop
            // looping.
            GameServices.TutorialManager.SetCurrentTutorialStepData(null);
			for (int s = 0; s < steps.Length; s++)
			{
				// The first step whose trigger equals the event wins; any later step with the same
				// trigger is never reached.
				if (eventName.Equals(steps[s].eventTriggeredBy))
				{
                    GameServices.TutorialManager.SetCurrentTutorialStepData(steps[s]);
					break;
				}
			}
			
			TutorialStepData currentTutorialStepData = GameServices.TutorialManager.GetCurrentTutorialStepData();
			if( currentTutorialStepData == null ){
				return;
			}
			
			// A paused step sets the time scale to 0; the delayed button reveal and the hand
			// animations use real or unscaled time, so they still run during the pause.
			Time.timeScale = currentTutorialStepData.isGamePaused ? 0 : 1;
			// Only checkpoint-triggered steps record their event name in the manager;
			// OnTutorialStepEnd clears it again.
			if (currentTutorialStepData.isEventTriggeredByCheckpoint)
			{
                GameServices.TutorialManager.SetTutorialEventName(eventName);
            }
            
			for( int i = 0; i < highlights.Length; i++ ){
				highlights[i].gameObject.SetActive(false);
			}
			
			// Reset so a highlight left from the previous step is never moved when this step has
			// no highlight.
			activeHighlightImage = null;
			
			if( currentTutorialStepData.isHighlight ){
				ActivateHighlight(currentTutorialStepData.hlType);
				
				if( activeHighlightImage != null ){
					
					// Anchors and pivot are set before size and anchoredPosition, because the
					// position is measured from the anchors and pivot; the same order is used for
					// every element below.
					activeHighlightImage.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.hlTransform.anchorMaxX, currentTutorialStepData.hlTransform.anchorMaxY);
					activeHighlightImage.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.hlTransform.anchorMinX, currentTutorialStepData.hlTransform.anchorMinY);
					activeHighlightImage.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.hlTransform.pivotX, currentTutorialStepData.hlTransform.pivotY);
					activeHighlightImage.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.hlTransform.sizeX, currentTutorialStepData.hlTransform.sizeY);
					activeHighlightImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.hlTransform.positionX, currentTutorialStepData.hlTransform.positionY);
				}else{
					// Reached when no highlight object carries the requested type.
					Debug.Log("Something went wrong with highlight image");
				}
			}
			
			if( nextButtonCoroutine != null ){
                SceneAttachment.KillCoroutine(nextButtonCoroutine);
			}
			nextButton.gameObject.SetActive(false);
			if( currentTutorialStepData.isNextButtonActive ){
				// The button stays hidden for nbShowDelay real-time seconds, but its layout is
				// applied right away, so it is already in place when it appears.
				nextButtonCoroutine = Util.RealTimeDelayedCall(currentTutorialStepData.nbShowDelay, delegate() {
					nextButton.gameObject.SetActive(true);
				});
				nextButton.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.nbTransform.anchorMaxX, currentTutorialStepData.nbTransform.anchorMaxY);
				nextButton.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.nbTransform.anchorMinX, currentTutorialStepData.nbTransform.anchorMinY);
				nextButton.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.nbTransform.pivotX, currentTutorialStepData.nbTransform.pivotY);
				nextButton.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.nbTransform.sizeX, currentTutorialStepData.nbTransform.sizeY);
				nextButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.nbTransform.positionX, currentTutorialStepData.nbTransform.positionY);
			}
			
			tutorialImage.gameObject.SetActive(false);
			if( currentTutorialStepData.isTutorialImageActive ){
				tutorialImage.gameObject.SetActive(true);
				tutorialImage.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.tImageData.imageTransform.anchorMaxX, currentTutorialStepData.tImageData.imageTransform.anchorMaxY);
				tutorialImage.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.tImageData.imageTransform.anchorMinX, currentTutorialStepData.tImageData.imageTransform.anchorMinY);
				tutorialImage.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.tImageData.imageTransform.pivotX, currentTutorialStepData.tImageData.imageTransform.pivotY);
				tutorialImage.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.tImageData.imageTransform.sizeX, currentTutorialStepData.tImageData.imageTransform.sizeY);
				tutorialImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.tImageData.imageTransform.positionX, currentTutorialStepData.tImageData.imageTransform.positionY);
				// Loads from Resources/TutorialImages/ plus the image name; a missing asset gives
				// a null sprite.
				Sprite sprite = Resources.Load<Sprite>("TutorialImages/"+currentTutorialStepData.tImageData.imageName);
				tutorialImage.GetComponent<Image>().sprite = sprite;
			}
			
			// Children are destroyed from last to first. Destroy is deferred to the end of the
			// frame, so the old children still exist for the rest of this call.
			for( int i = dialogue.transform.childCount - 1; i >= 0; i-- ){
				GameObject.Destroy(dialogue.transform.GetChild(i).gameObject);
			}
			dialogue.gameObject.SetActive(currentTutorialStepData.isDialogue);
			if( currentTutorialStepData.isDialogue ){
				if( currentTutorialStepData.textDatas != null ){
					for( int i = 0; i < currentTutorialStepData.textDatas.Length; i++ ){
						// The reference text prefab is loaded once per text entry.
						TextMeshProUGUI referenceText = Resources.Load<TextMeshProUGUI>("TutorialReferences/"+"ReferenceText");
						TextMeshProUGUI textInstance = TextMeshProUGUI.Instantiate(referenceText, dialogue.transform);
						// Scale is forced to one so each text keeps its configured size under the
						// dialogue parent.
						textInstance.transform.localScale = Vector3.one;
						textInstance.GetComponent<TextMeshProUGUI>().text = currentTutorialStepData.textDatas[i].textString;
						textInstance.GetComponent<TextMeshProUGUI>().fontSize = currentTutorialStepData.textDatas[i].fontSize;
						textInstance.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.textDatas[i].textTransform.positionX, currentTutorialStepData.textDatas[i].textTransform.positionY);
						textInstance.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.textDatas[i].textTransform.anchorMaxX, currentTutorialStepData.textDatas[i].textTransform.anchorMaxY);
						textInstance.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.textDatas[i].textTransform.anchorMinX, currentTutorialStepData.textDatas[i].textTransform.anchorMinY);
						textInstance.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.textDatas[i].textTransform.pivotX, currentTutorialStepData.textDatas[i].textTransform.pivotY);
						textInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.textDatas[i].textTransform.sizeX, currentTutorialStepData.textDatas[i].textTransform.sizeY);
						// Activated explicitly, so the reference prefab may be stored inactive.
						textInstance.gameObject.SetActive(true);
					}
				}
				
				if( currentTutorialStepData.imageDatas != null ){
					for( int i = 0; i < currentTutorialStepData.imageDatas.Length; i++ ){
						Sprite sprite = Resources.Load<Sprite>("TutorialImages/"+currentTutorialStepData.imageDatas[i].imageName);
						// Adding an Image turns the new object's Transform into a RectTransform,
						// which the layout calls below rely on.
						GameObject imageInstance = new GameObject("Image" + i);
						imageInstance.transform.SetParent(dialogue.transform);	
						imageInstance.AddComponent<Image>();
						// With no sprite, the Image still renders as a plain rectangle in its
						// color.
						if (sprite != null)
						{
							imageInstance.GetComponent<Image>().sprite = sprite;
						}
						imageInstance.transform.localScale = Vector3.one;
						// rotationZ is applied as degrees around the screen axis.
						imageInstance.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0, 0, currentTutorialStepData.imageDatas[i].rotationZ);
						imageInstance.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.imageDatas[i].imageTransform.positionX, currentTutorialStepData.imageDatas[i].imageTransform.positionY);
						imageInstance.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.imageDatas[i].imageTransform.anchorMaxX, currentTutorialStepData.imageDatas[i].imageTransform.anchorMaxY);
						imageInstance.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.imageDatas[i].imageTransform.anchorMinX, currentTutorialStepData.imageDatas[i].imageTransform.anchorMinY);
						imageInstance.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.imageDatas[i].imageTransform.pivotX, currentTutorialStepData.imageDatas[i].imageTransform.pivotY);
						imageInstance.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.imageDatas[i].imageTransform.sizeX, currentTutorialStepData.imageDatas[i].imageTransform.sizeY);
					}
				}
				
				// The dialogue container is laid out after its children are built.
				dialogue.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.dTransform.anchorMaxX, currentTutorialStepData.dTransform.anchorMaxY);
				dialogue.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.dTransform.anchorMinX, currentTutorialStepData.dTransform.anchorMinY);
				dialogue.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.dTransform.pivotX, currentTutorialStepData.dTransform.pivotY);
				dialogue.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.dTransform.sizeX, currentTutorialStepData.dTransform.sizeY);
				dialogue.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.dTransform.positionX, currentTutorialStepData.dTransform.positionY);
			}
			
			if( currentTutorialStepData.isHandActive ){
				hand.gameObject.SetActive(true);
				hand.GetComponent<RectTransform>().anchorMax = new Vector2(currentTutorialStepData.handTransform.anchorMaxX, currentTutorialStepData.handTransform.anchorMaxY);
				hand.GetComponent<RectTransform>().anchorMin = new Vector2(currentTutorialStepData.handTransform.anchorMinX, currentTutorialStepData.handTransform.anchorMinY);
				hand.GetComponent<RectTransform>().pivot = new Vector2(currentTutorialStepData.handTransform.pivotX, currentTutorialStepData.handTransform.pivotY);
				hand.GetComponent<RectTransform>().sizeDelta = new Vector2(currentTutorialStepData.handTransform.sizeX, currentTutorialStepData.handTransform.sizeY);
				
				// Any animation type other than these two leaves the running coroutines and the
				// hand's position unchanged.
				switch( currentTutorialStepData.handAnimType ){
					case AnimationType.MOVE:
						foreach( Coroutine c in animationCoroutines.Values ){
                            SceneAttachment.KillCoroutine(c);
						}
						animationCoroutines.Clear();
						
						hand.GetComponent<RectTransform>().localScale = Vector3.one;
						// With a duration of 0 or less nothing is started, and the hand keeps
						// whatever position it last had.
						if( currentTutorialStepData.handAnimDuration > 0 ){
							hand.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.handStartX, currentTutorialStepData.handStartY);
							// Here handStart and handEnd are anchored positions; the coroutine
							// loops from start to end for as long as the step stays a MOVE step
							// with the hand active.
							Coroutine animationCoroutine = SceneAttachment.AttachCoroutine(LerpAnchoredPosition(hand.GetComponent<RectTransform>(), currentTutorialStepData.handAnimDuration, new Vector2(currentTutorialStepData.handStartX, currentTutorialStepData.handStartY), new Vector2(currentTutorialStepData.handEndX, currentTutorialStepData.handEndY)));
                            animationCoroutines.Add(AnimationType.MOVE, animationCoroutine);
						}
						break;
					case AnimationType.SCALE:
						foreach( Coroutine c in animationCoroutines.Values ){
                            SceneAttachment.KillCoroutine(c);
						}
						animationCoroutines.Clear();
						hand.GetComponent<RectTransform>().localScale = Vector3.one;
						if (currentTutorialStepData.handAnimDuration > 0)
						{
							// Here handStart and handEnd are used as x,y scale values, and the
							// hand is placed at the position from its transform data.
							Coroutine animationCoroutine = SceneAttachment.AttachCoroutine(LerpScale(hand.GetComponent<RectTransform>(),currentTutorialStepData.handAnimDuration, new Vector2(currentTutorialStepData.handStartX, currentTutorialStepData.handStartY), new Vector2(currentTutorialStepData.handEndX, currentTutorialStepData.handEndY)));
							hand.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentTutorialStepData.handTransform.positionX, currentTutorialStepData.handTransform.positionY);
							animationCoroutines.Add(AnimationType.SCALE, animationCoroutine);
						}
						break;
				}
			}else{
				hand.gameObject.SetActive(false);
			}

			// Consecutive steps reuse the popup that is already open instead of presenting it
			// again.
			if (!( menuManager.GetPresentingPopup() is TutorialPopup ) ) {
				menuManager.Present<TutorialPopup>();
			}
		}
		
		/// <summary>
		/// Each pass snaps to startPos and then moves toward endPos using unscaled time, so it also
		/// runs while the game is paused. The step condition is checked only between passes. For
		/// example, with a 2 s duration and 0.5 s elapsed, t is 1.5/2 = 0.75, and the position lies
		/// a quarter of the way from start to end.
		/// </summary>
		IEnumerator LerpAnchoredPosition(RectTransform rectTransform, float time, Vector2 startPos, Vector2 endPos){
			float originalTime = time;
			while( GameServices.TutorialManager.GetCurrentTutorialStepData() != null &&  GameServices.TutorialManager.GetCurrentTutorialStepData().isHandActive == true && AnimationType.MOVE.Equals(GameServices.TutorialManager.GetCurrentTutorialStepData().handAnimType)){
					time = originalTime;
					rectTransform.anchoredPosition = startPos;
					while( time > 0 ){
						time -= Time.unscaledDeltaTime;
						// The arguments are reversed because t falls from 1 to 0; Lerp clamps t,
						// so an overshoot past zero already gives endPos.
						rectTransform.anchoredPosition = Vector2.Lerp(endPos, startPos, time / originalTime);
						yield return null;
					}
					rectTransform.anchoredPosition = endPos;
			}
		}
		
		/// <summary>
		/// Loops while the current step is a SCALE step with the hand active. Each pass is set to
		/// endScale, jumps to near startScale on its first frame, then grows back to endScale. For
		/// example, with a 1 s duration and 0.25 s elapsed, the scale lies 25% of the way from
		/// start to end.
		/// </summary>
		IEnumerator LerpScale(RectTransform rectTransform, float time, Vector2 startScale, Vector2 endScale){
			float originalTime = time;
			while( GameServices.TutorialManager.GetCurrentTutorialStepData() != null && GameServices.TutorialManager.GetCurrentTutorialStepData().isHandActive == true && AnimationType.SCALE.Equals(GameServices.TutorialManager.GetCurrentTutorialStepData().handAnimType)){
					time = originalTime;
					rectTransform.localScale = endScale;
					while( time > 0 ){
						time -= Time.unscaledDeltaTime;
						rectTransform.localScale = Vector3.Lerp(endScale, startScale, time / originalTime);
						yield return null;
					}
					rectTransform.localScale = endScale;
			}
		}
		
        /// <summary>
        /// Shows the first highlight whose HighlightTypeScript reports the requested type.
        /// Highlights after the match are left untouched because of the break, which is why
        /// OnTutorialStep hides them all first. If none matches, both the result and
        /// activeHighlightImage are null. Every highlight must have a HighlightTypeScript.
        /// </summary>
        public GameObject ActivateHighlight(HighlightType type)
        {
			GameObject result = null;
			activeHighlightImage = null;
			
			for (int i = 0; i < highlights.Length; ++i)
            {
                highlights[i].gameObject.SetActive(false);
				if( highlights[i].GetComponent<HighlightTypeScript>().GetHighlightType().Equals(type) && result == null){
					highlights[i].gameObject.SetActive(true);
					result = highlights[i];
					activeHighlightImage = result.GetComponent<Image>();
					break;
				}
            }
			return result;
        }

        public Image GetActiveHighlightImage()
        {
            return activeHighlightImage;
        }

		/// <summary>
		/// Turns off the full-screen shadow's blocking of UI raycasts, or turns it back on.
		/// </summary>
		public void SetShadowRaycastTarget (bool enable)
		{
			shadowImage.raycastTarget = enable;
        }

		/// <summary>
		/// Presses inside the highlight are sent on to the nearest Button under the pointer.
		/// RaycastAll sorts its hits nearest first, and the popup's own object is skipped. The
		/// click fires on press, not on release.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
            if (TutorialController.Instance.IsInsideHighlight(eventData.pressPosition))
            {
                List<RaycastResult> raycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(eventData, raycastResults);
                for (int i = 0; i < raycastResults.Count; ++i)
                {
                    RaycastResult raycast = raycastResults[i];
                    if (raycast.gameObject == this.gameObject)
                    {
                        continue;
                    }

                    Button button = raycast.gameObject.GetComponent<Button>();
                    if (button != null)
                    {
                        button.OnPointerClick(eventData);
                        break;
                    }
                }
            }
        }

        void Awake()
	    {
	        paddingForHighlight = 20;
	    }


        /// <summary>
        /// Called from OnBeforeAppear and paired with UnSubscribeFromInputEvents on disappear.
        /// </summary>
        public void SubscribeToInputEvents()
        {
            LeanTouch.OnFingerDown += OnFingerDown;
            LeanTouch.OnFingerDrag += OnFingerDrag;
            LeanTouch.OnFingerUp += OnFingerUp;
        }

        public void UnSubscribeFromInputEvents()
        {
            LeanTouch.OnFingerDown -= OnFingerDown;
            LeanTouch.OnFingerDrag -= OnFingerDrag;
            LeanTouch.OnFingerUp -= OnFingerUp;
        }

        private void OnFingerDown(LeanFinger finger)
        {
            // Returns only when a finger is already tracked and the popup is inactive; otherwise a
            // new down replaces the tracked finger, even outside the highlight.
            if (draggingFinger != null && gameObject.activeInHierarchy == false)
            {
                return;
            }

            draggingFinger = finger;
            if (TutorialController.Instance.IsInsideHighlight(finger.ScreenPosition))
            {
                shadowImage.raycastTarget = false;
                InputController.Instance.OnFingerDown(draggingFinger);
                shadowImage.raycastTarget = true;
            }
        }

        private void OnFingerUp(LeanFinger finger)
        {
            // Only the tracked finger gets through, and only while the popup is active.
            if (finger != draggingFinger || gameObject.activeInHierarchy == false)
            {
                return;
            }

            // The tracked finger is cleared even when the touch ended outside the highlight.
            if (TutorialController.Instance.IsInsideHighlight(finger.ScreenPosition))
            {
                shadowImage.raycastTarget = false;
                InputController.Instance.OnFingerUp(draggingFinger);
                shadowImage.raycastTarget = true;
            }
            draggingFinger = null;
        }

        private void OnFingerDrag(LeanFinger finger)
        {
            if (finger != draggingFinger || gameObject.activeInHierarchy == false)
            {
                return;
            }

            // Drags inside the highlight go to the game with the same shadow toggle used for down
            // and up.
            if (TutorialController.Instance.IsInsideHighlight(finger.ScreenPosition))
            {
                shadowImage.raycastTarget = false;
                InputController.Instance.OnFingerDrag(draggingFinger);
                shadowImage.raycastTarget = true;
            }
            else
            {
                // A drag that leaves the highlight is ended for the game by sending a finger up
                // with the position zeroed, once: the tracking is cleared. The shared LeanFinger
                // gets its position back for any other listener reading it afterwards.
                Vector2 position = draggingFinger.ScreenPosition;
                draggingFinger.ScreenPosition = Vector2.zero;
                InputController.Instance.OnFingerUp(draggingFinger);
                draggingFinger.ScreenPosition = position;
                draggingFinger = null;
            }
        }
    }
}
