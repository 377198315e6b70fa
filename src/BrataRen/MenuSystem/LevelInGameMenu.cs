/*
 * In-level HUD that keeps a piece counter, the level number and a three-star progress bar current
 * while a level is played. Piece totals come from ScoreManager's event and set the target that bus
 * PIECE_COUNT updates are compared against. LINE_REACHED adds a star to the level and flies a
 * pooled star sprite to the progress bar, whose fill changes only when the flight ends. Bus
 * handlers are subscribed in OnBeforeAppear and dropped in OnAfterDisappear, while the
 * ScoreManager and AnimationManager handlers last from Start to OnDestroy. Input through the
 * canvas group is blocked while the tutorial is unfinished or an animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Analytics;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BrataRen.MenuSystem
{
    public class LevelInGameMenu : Menu
    {
        public Button pause;
        public TextMeshProUGUI pieceCount;
        public TextMeshProUGUI level;
        public Image starProgress;

        public ParticleSystem confetti;
        public Image pieceCountOkImage;

        public Image pieceCountTooMuchImage;
        public Image pieceDrop;

        public CanvasGroup canvasGroup;

        /// <summary>
        /// Last piece total reported by ScoreManager; OnInputPieceCountChanged compares each
        /// incoming input count against it.
        /// </summary>
        private int activeInputCount;

        private void Start()
        {
            pause.onClick.AddListener(OnClickPauseButton);
            GameServices.ScoreManager.OnPieceCountChanged += OnPieceCountChanged;
            GameServices.AnimationManager.OnAnimationStateChanged += OnAnimationStateChanged;
            // Seeds the counter and activeInputCount with the current total, because subscribing
            // does not deliver the value already held.
            OnPieceCountChanged(GameServices.ScoreManager.PieceCount);
        }

        private void OnDestroy()
        {
            pause.onClick.RemoveAllListeners();
            GameServices.ScoreManager.OnPieceCountChanged -= OnPieceCountChanged;
            GameServices.AnimationManager.OnAnimationStateChanged -= OnAnimationStateChanged;
            // The bus events are subscribed on every appear, so they are also dropped here in case
            // the menu is destroyed while still shown.
            OnAfterDisappear();
        }

        protected override void OnAfterAppear()
        {
            // The banner is shown only if no show is already requested, so repeated appears don't
            // request it again; the interstitial is prepared on every appear.
            if (!GameServices.AdManager.IsBannerShowRequested())
            {
                GameServices.AdManager.ShowBanner();
            }

            GameServices.AdManager.PrepareInterstitial();
            UpdateUI();
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();
            pieceCount.gameObject.SetActive(true);
            pieceCountOkImage.gameObject.SetActive(false);
            pieceCountTooMuchImage.gameObject.SetActive(false);
            pieceDrop.color = PieceColorUtil.GetPieceColor(GameServices.TowerDataManager.GetPieceColorIndex());
            pieceCount.text = GameServices.ScoreManager.PieceCount + "";

            // Star progress starts empty on each appear and is refilled only by LerpBezierPosition
            // after a star lands.
            starProgress.fillAmount = 0f;
            level.text = Pools.sharedInstance.game.level.levelId + "";

            // Each of these four subscriptions has a matching removal in OnAfterDisappear; a
            // handler added here without a removal there would stay attached after the menu hides.
            SimpleBus.SubscribeGameEvent(GameEvent.LINE_REACHED, OnLineReached);
            SimpleBus.SubscribeGameEvent(GameEvent.TUTORIAL, OnTutorialStep);
            SimpleBus.SubscribeGameEvent(GameEvent.TUTORIAL_DONE, OnTutorialDone);
            SimpleBus.SubscribeGameEvent(GameEvent.PIECE_COUNT, OnInputPieceCountChanged);
        }

        protected override void OnAfterDisappear()
        {
            base.OnAfterDisappear();
            SimpleBus.UnSubscribeGameEvent(GameEvent.LINE_REACHED, OnLineReached);
            SimpleBus.UnSubscribeGameEvent(GameEvent.TUTORIAL, OnTutorialStep);
            SimpleBus.UnSubscribeGameEvent(GameEvent.TUTORIAL_DONE, OnTutorialDone);
            SimpleBus.UnSubscribeGameEvent(GameEvent.PIECE_COUNT, OnInputPieceCountChanged);
        }

        private void UpdateUI()
        {
            // While the tutorial is unfinished, the tutorial popup is presented and the HUD stops
            // taking input. OnTutorialDone turns input back on, and so do OnTutorialStep and
            // OnAnimationStateChanged once the tutorial reports done.
            if (!GameServices.TutorialManager.IsTutorialDone())
            {
                menuManager.Present<TutorialPopup>(false);
                canvasGroup.interactable = false;
            }
        }

        private void OnClickPauseButton()
        {
            // Once the game entity carries the game-over component, the pause button does nothing,
            // not even its sound or analytics event.
            if (Pools.sharedInstance.game.hasGameOver)
            {
                return;
            }

            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "pause"}, {"screen", "ingame_menu"}
                });
            GameServices.Audio.PlayEffect("uitap");
            menuManager.Present<PausePopup>(false);
        }

        private void OnPieceCountChanged(int pieceCountValue)
        {
            pieceDrop.color = PieceColorUtil.GetPieceColor(GameServices.TowerDataManager.GetPieceColorIndex());
            // The new total becomes the target for input counts, and the Ok and too-much marks are
            // cleared so the plain number shows again.
            activeInputCount = pieceCountValue;
            pieceCount.text = pieceCountValue + "";
            pieceCount.gameObject.SetActive(true);
            pieceCountOkImage.gameObject.SetActive(false);
            pieceCountTooMuchImage.gameObject.SetActive(false);
        }

        // OnInputPieceCountChanged -> Changes the Ok or TooMuch images depending on the state of the input piece count.
        // If the input piece count is equal to the piece count value the image changes to Ok.
        // If the input piece count is higher than the piece count, then images change to CrossMark.
        // Else, the the piece count value changes by the amount of input pieces.
        private void OnInputPieceCountChanged(Dictionary<string, object> data)
        {
            // The payload must hold a boxed int under "count", or the unboxing cast throws.
            // Example with activeInputCount 5: count 3 shows "2"; count 5 hides the number and
            // shows the Ok mark with a success sound; count 7 shows the too-much mark; count 0
            // shows ScoreManager's current total.
            var inputCount = (int) data["count"];

            if (inputCount == 0)
            {
                pieceCount.gameObject.SetActive(true);
                pieceCount.text = GameServices.ScoreManager.PieceCount + "";

                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(false);
            }
            else if (inputCount < activeInputCount)
            {
                pieceCount.gameObject.SetActive(true);
                pieceCount.text = activeInputCount - inputCount + "";

                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(false);
            }
            else if (inputCount == activeInputCount)
            {
                pieceCount.gameObject.SetActive(false);
                pieceCount.text = activeInputCount + "";

                pieceCountOkImage.gameObject.SetActive(true);
                pieceCountTooMuchImage.gameObject.SetActive(false);
                GameServices.Audio.PlayEffect(AudioUtil.GetRandomInputSuccess());
            }
            else if (inputCount > activeInputCount)
            {
                pieceCount.gameObject.SetActive(false);
                pieceCount.text = activeInputCount + "";

                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(true);
            }
        }

        /*
         * OnLineReached -> called when a piece reaches a star line.
         * Changes the current star count & the relevant ui according the number of reached star.
         */
        private void OnLineReached(Dictionary<string, object> data)
        {
            var levelComponent = Pools.sharedInstance.game.level;
            // The level component is replaced with the same id and one more star, so the sound
            // chosen on the next line already uses the new count.
            Pools.sharedInstance.game.ReplaceLevel(levelComponent.levelId, levelComponent.starCount + 1);
            GameServices.Audio.PlayEffect(AudioUtil.GetLinePassed(Pools.sharedInstance.game.level.starCount));

            // posY must be a boxed float; the star spawns one unit right of the camera's left edge
            // at that height.
            var posY = (float) data["posY"];
            var leftX = Util.GetBottomXBoundaryOfMainCamera();

            var star = ObjectPool.GetInstance().GetObject("Star");
            star.transform.position = new Vector3(leftX + 1, posY, 0);
            star.SetActive(true);
            var cameraPosition = Camera.main.transform.position;
            // towerZeroPoint is the camera height plus the current tower height minus the tower
            // height limit, and the flight's end point is the progress bar's position shifted down
            // by that amount.
            var towerZeroPoint = cameraPosition.y + Pools.sharedInstance.game.towerHeight.height;

            towerZeroPoint -= TowerUtil.GetTowerHeightLimit();

            var endPos = new Vector3(starProgress.transform.position.x,
                starProgress.transform.position.y - towerZeroPoint,
                starProgress.transform.position.z);

            // The int overload of Random.Range excludes its upper bound, so the control point sits
            // 2, 3 or 4 units right of the star and one unit below it.
            var ctrlPoint1 = new Vector3(star.transform.position.x + Random.Range(2, 5),
                star.transform.position.y - 1,
                star.transform.position.z);

            // The end point is passed first and the start last because LerpBezierPosition runs its
            // curve parameter from 1 down to 0.
            SceneAttachment.AttachCoroutine(
                LerpBezierPosition(star.transform, 1.2f,
                    endPos, ctrlPoint1, star.transform.position));
        }

        private void OnTutorialStep(Dictionary<string, object> data)
        {
            // During tutorial steps, input comes back only once the tutorial manager reports done.
            canvasGroup.interactable = GameServices.TutorialManager.IsTutorialDone();
        }

        private void OnTutorialDone(Dictionary<string, object> data)
        {
            // Enables input unconditionally, even if an animation is still running.
            canvasGroup.interactable = true;
        }

        private void OnAnimationStateChanged(bool isAnimationRunning)
        {
            // Input is allowed only when no animation runs and the tutorial is done.
            canvasGroup.interactable = !isAnimationRunning && GameServices.TutorialManager.IsTutorialDone();
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // Unity calls this when the app is paused or resumed, and the analytics game-duration
            // timer is paused or continued to match.
            var durationManager = ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>().gameDuration;

            if (pauseStatus)
            {
                durationManager.PauseDuration();
            }
            else
            {
                durationManager.ContinueDuration();
            }
        }

        /// <summary>
        /// Quadratic Bezier built from nested linear interpolation: t 0 gives a, t 1 gives c, and t
        /// 0.5 gives (a + 2b + c) / 4.
        /// </summary>
        public Vector3 Bezier(float t, Vector3 a, Vector3 b, Vector3 c)
        {
            var ab = Vector3.Lerp(a, b, t);
            var bc = Vector3.Lerp(b, c, t);
            return Vector3.Lerp(ab, bc, t);
        }

        private IEnumerator LerpBezierPosition(Transform inputTransform, float time, Vector3 b1, Vector3 b2,
            Vector3 b3)
        {
            var originalTime = time;
            while (time > 0.0f)
            {
                time -= Time.deltaTime;
                // t falls from 1 toward 0, so the star leaves from b3 and arrives at b1. With 1.2
                // s and 0.3 s frames, t steps through 0.75, 0.5 and 0.25, then reaches 0 or below,
                // which Vector3.Lerp clamps to 0.
                inputTransform.position = Bezier(time / originalTime, b1, b2, b3);

                yield return null;
            }

            // Snaps to b1 in case the last frame stopped short, then hides the star.
            inputTransform.position = b1;
            inputTransform.gameObject.SetActive(false);

            // The fill reflects the star count at landing time out of three; two stars give about
            // 0.67.
            starProgress.fillAmount = Pools.sharedInstance.game.level.starCount / 3f;
            // The bar's parent is enlarged by 30% and LerpScale shrinks it back to one over 0.25
            // s, giving a pulse.
            starProgress.gameObject.transform.parent.transform.localScale *= 1.3f;

            SceneAttachment.AttachCoroutine(
                LerpScale(starProgress.gameObject.transform.parent.transform,
                    Vector3.one, 0.25f));

            confetti.Emit(50);
        }

        private IEnumerator LerpScale(Transform transform, Vector3 targetScale, float time)
        {
            var originalScale = transform.localScale;
            var originalTime = time;
            while (time > 0.0f)
            {
                time -= Time.deltaTime;
                // The ratio runs from 1 (starting scale) to 0 (target), and the assignment after
                // the loop lands exactly on the target.
                transform.localScale = Vector3.Lerp(targetScale, originalScale,
                    time / originalTime);

                yield return null;
            }

            transform.localScale = targetScale;
        }
    }
}
