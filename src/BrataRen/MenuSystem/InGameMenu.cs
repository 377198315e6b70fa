/*
 * Runs the in-game heads-up display. It mirrors the score, high score, multiplier and
 * remaining-piece values that the score manager pushes, and it toggles the hammer and freeze
 * power-ups on the shared game pool. It also offers a rewarded video, once per game index, that
 * raises the score multiplier. Service events are hooked in Start, and bus events are hooked
 * between the appear and disappear hooks. OnAfterAppear then pushes current values through the
 * same handlers. Reward and power-up effects run as chained coroutines on unscaled time, and taps
 * on the canvas group are gated by tutorial progress and the animation manager's running flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.PaintTower.Analytics;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BrataRen.PaintTower.MenuSystem;
using UnityEngine.Events;

namespace BrataRen.MenuSystem
{
    public class InGameMenu : Menu
    {
        public Button rewardedVideo;
        public Button pause;
        public Button hammer;
        public Button freeze;
        public TextMeshProUGUI score;
        public TextMeshProUGUI hammerCount;
        public TextMeshProUGUI freezeCount;
        public TextMeshProUGUI highscore;
        public TextMeshProUGUI pieceCount;
        public TextMeshProUGUI scoreMultiplier;
        public ParticleSystem confetti;
        public Image pieceCountOkImage;
        public Image pieceCountTooMuchImage;
        public Image pieceDrop;
        public Image highscoreIcon;
        public Sprite[] powerupSprites;
        public Image[] powerupImage;
        public RectTransform[] slotPlaces;
        public CanvasGroup canvasGroup;

        /// <summary>
        /// Last piece total received through OnPieceCountChanged. OnInputPieceCountChanged measures
        /// the player's current input against it, and it stays 0 until the first such call.
        /// </summary>
        private int activeInputCount;

        /// <summary>
        /// The shared game pool, cached in Start. The click and power-up handlers read it, so they
        /// rely on Start having run first.
        /// </summary>
        private Pool pool;
        
        /// <summary>
        /// These ad, score and animation subscriptions are paired with OnDestroy, so they stay live
        /// while the menu is hidden. The bus subscriptions are paired with the appear and disappear
        /// hooks instead, and are also dropped in OnDestroy in case the menu is destroyed while shown.
        /// </summary>
        void Start()
        {
            // Only the pause and rewarded-video buttons are cleared in OnDestroy; the hammer and
            // freeze listeners added here are not removed there.
            pause.onClick.AddListener(OnClickPauseButton);
            hammer.onClick.AddListener(OnClickHammerButton);
            freeze.onClick.AddListener(OnClickFreezeButton);
            
            rewardedVideo.onClick.AddListener(OnRewardedVideoButtonClicked);
            
            GameServices.AdService.AddListener(AdEvent.REWARDED_LOADED, OnRewardedVideoLoaded);
            
            GameServices.ScoreManager.OnScoreChanged += OnScoreChanged;
            GameServices.ScoreManager.OnHighScoreChanged += OnHighScoreChanged;
            GameServices.ScoreManager.OnPieceCountChanged += OnPieceCountChanged;
            GameServices.ScoreManager.OnScoreMultiplierChanged += OnScoreMultiplierChanged;
            GameServices.AnimationManager.OnAnimationStateChanged += OnAnimationStateChanged;

            pool = Pools.sharedInstance.game;
        }

        void OnDestroy()
        {
            pause.onClick.RemoveAllListeners();
            rewardedVideo.onClick.RemoveAllListeners();
            
            GameServices.AdService.RemoveListener(AdEvent.REWARDED_LOADED, OnRewardedVideoLoaded);
            
            GameServices.ScoreManager.OnScoreChanged -= OnScoreChanged;
            GameServices.ScoreManager.OnHighScoreChanged -= OnHighScoreChanged;
            GameServices.ScoreManager.OnPieceCountChanged -= OnPieceCountChanged;
            GameServices.ScoreManager.OnScoreMultiplierChanged -= OnScoreMultiplierChanged;
            GameServices.AnimationManager.OnAnimationStateChanged -= OnAnimationStateChanged;

            // Reuses the disappear hook so that the seven bus handlers are dropped even if the
            // menu never disappeared.
            OnAfterDisappear();
        }

        protected override void OnAfterAppear()
        {
            // The banner is shown only if it has not already been requested, so re-appearing does
            // not request a second banner.
            if (!GameServices.AdManager.IsBannerShowRequested())
            {
                GameServices.AdManager.ShowBanner();
            }

            GameServices.AdManager.PrepareInterstitial();

            // Runs after the bus subscriptions from OnBeforeAppear are in place, and pushes
            // current service values through the same handlers that later events use.
            UpdateUI();
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();

            // Resets the piece indicator to plain-number mode, so the ok and too-much images from
            // an earlier round do not linger on screen.
            pieceCount.gameObject.SetActive(true);
            pieceCountOkImage.gameObject.SetActive(false);
            pieceCountTooMuchImage.gameObject.SetActive(false);
            scoreMultiplier.text = "x" + GameServices.ScoreManager.ScoreMultiplier;
            score.text = GameServices.ScoreManager.Score.ToString();
            highscore.text = GameServices.ScoreManager.Highscore.ToString();
            pieceDrop.color = PieceColorUtil.GetPieceColor(GameServices.TowerDataManager.GetPieceColorIndex());
            pieceCount.text = GameServices.ScoreManager.PieceCount.ToString();
            // Hidden until UpdateUI, run from OnAfterAppear, decides whether the reward offer
            // applies.
            rewardedVideo.gameObject.SetActive(false);

            SimpleBus.SubscribeGameEvent(GameEvent.TUTORIAL, OnTutorialStep);
            SimpleBus.SubscribeGameEvent(GameEvent.TUTORIAL_DONE, OnTutorialDone);
            SimpleBus.SubscribeGameEvent(GameEvent.PIECE_COUNT, OnInputPieceCountChanged);
            SimpleBus.SubscribeGameEvent(GameEvent.MULTIPLAYER_TEXT, OnMultiplayerTextFloat);
            SimpleBus.SubscribeGameEvent(GameEvent.POWERUP_BUBBLE_POPPED, OnPowerupBubblePopped);
            SimpleBus.SubscribeGameEvent(GameEvent.POWERUP_UPDATED, OnPowerupUpdate);
            SimpleBus.SubscribeGameEvent(GameEvent.POWERUP_WIN, OnPowerupWin);
        }

        protected override void OnAfterDisappear()
        {
            base.OnAfterDisappear();
            
            SimpleBus.UnSubscribeGameEvent(GameEvent.TUTORIAL, OnTutorialStep);
            SimpleBus.UnSubscribeGameEvent(GameEvent.TUTORIAL_DONE, OnTutorialDone);
            SimpleBus.UnSubscribeGameEvent(GameEvent.PIECE_COUNT, OnInputPieceCountChanged);
            SimpleBus.UnSubscribeGameEvent(GameEvent.MULTIPLAYER_TEXT, OnMultiplayerTextFloat);
            SimpleBus.UnSubscribeGameEvent(GameEvent.POWERUP_BUBBLE_POPPED, OnPowerupBubblePopped);
            SimpleBus.UnSubscribeGameEvent(GameEvent.POWERUP_UPDATED, OnPowerupUpdate);
            SimpleBus.UnSubscribeGameEvent(GameEvent.POWERUP_WIN, OnPowerupWin);
        }

        private void UpdateUI()
        {
            // Only ever turns tap blocking off here; it is switched back on by OnTutorialDone, or
            // by OnTutorialStep and OnAnimationStateChanged once the tutorial is done.
            if (!GameServices.TutorialManager.IsTutorialDone())
            {
                canvasGroup.blocksRaycasts = false;
            }

            OnScoreChanged(GameServices.ScoreManager.Score);
            OnHighScoreChanged(GameServices.ScoreManager.Highscore);
            OnPieceCountChanged(GameServices.ScoreManager.PieceCount);
            OnScoreMultiplierChanged(GameServices.ScoreManager.ScoreMultiplier);
            UpdateRewardedButtonUI();
            
            hammerCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER).ToString();
            // A power-up with a count of 0 leaves its button visible but not clickable.
            hammer.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER) > 0;
            
            freezeCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE).ToString();
            freeze.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE) > 0;
        }

        private void OnClickPauseButton()
        {
            // Pause is ignored once the pool carries the game-over flag.
            if (pool.hasGameOver)
            {
                return;
            }
            
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", "pause"},
                {"screen", "ingame_menu"}
            });

            GameServices.Audio.PlayEffect("uitap");
            menuManager.Present<PausePopup>();
        }

        private void OnClickHammerButton()
        {
            // Acts as a toggle. Tapping while a hammer is already on the pool removes it, and any
            // other state (none, or freeze) replaces the pool's power-up with a hammer.
            if (pool.hasPowerup && pool.powerup.type.Equals(PowerupType.HAMMER))
            {
                pool.RemovePowerup();
            }
            else
            {
                pool.ReplacePowerup(PowerupType.HAMMER, false, false, null);
                // The hint text is placed 8 world units below the top edge of the main camera.
                Vector3 position = new Vector3(0, Util.GetTopYBoundaryOfMainCamera() - 8, 0);
                FloatingTextMeshManager.CreateFloatingText("Tap a block to remove it", position, 1f, null, 1.4f,
                    new Vector2(900, 100));
            }
            // The data argument is unused by OnPowerupUpdate, so null is accepted; the call just
            // refreshes the button highlights and counts.
            OnPowerupUpdate(null);
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", "hammer"},
                {"screen", "ingame_menu"}
            });
            GameServices.Audio.PlayEffect("uitap");
        }

        private void OnClickFreezeButton()
        {
            if (pool.hasPowerup && pool.powerup.type.Equals(PowerupType.FREEZE))
            {
                pool.RemovePowerup();
            }
            else
            {
                // Same toggle as the hammer, except the second argument passed to ReplacePowerup
                // is true here.
                pool.ReplacePowerup(PowerupType.FREEZE, true, false, null);
            }
            OnPowerupUpdate(null);
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", "freeze"},
                {"screen", "ingame_menu"}
            });
            GameServices.Audio.PlayEffect("uitap");
        }

        private void OnPowerupUpdate(Dictionary<string, object> data)
        {
            // A button is highlighted only while its power-up is on the pool and not yet applied.
            // An applied power-up, or no power-up, leaves both buttons unhighlighted.
            if (pool.hasPowerup)
            {
                if (pool.powerup.isApplied)
                {
                    hammer.GetComponent<PowerupButton>().UpdateButtonVisual(false);
                    freeze.GetComponent<PowerupButton>().UpdateButtonVisual(false);
                }
                else
                {
                    switch (pool.powerup.type)
                    {
                        case PowerupType.HAMMER:
                            hammer.GetComponent<PowerupButton>().UpdateButtonVisual(true);
                            freeze.GetComponent<PowerupButton>().UpdateButtonVisual(false);
                            break;
                        case PowerupType.FREEZE:
                            freeze.GetComponent<PowerupButton>().UpdateButtonVisual(true);
                            hammer.GetComponent<PowerupButton>().UpdateButtonVisual(false);
                            break;
                    }
                }
            }
            else
            {
                hammer.GetComponent<PowerupButton>().UpdateButtonVisual(false);
                freeze.GetComponent<PowerupButton>().UpdateButtonVisual(false);
            }
            
            hammerCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER).ToString();
            hammer.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER) > 0;
            
            freezeCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE).ToString();
            freeze.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE) > 0;
        }

        private void OnPowerupWin(Dictionary<string, object> data)
        {
            // The value under "type" must be a boxed int, because unboxing with (int) fails for
            // any other boxed type. It also indexes powerupSprites, and LerpAnchoredPosition maps
            // 0, 1 and 2 to hammer, freeze and multiplier.
            int powerupType = (int)data["type"];
            Sprite powerupImageSp = powerupSprites[powerupType];

            GameServices.Audio.PlayEffect("powerupadded");

            // Three copies of the won sprite start at slots 0 to 2, grow to twice their size over
            // 0.8 s and converge on slot 1. Only the middle copy (i == 1) goes on to its target
            // button; the other two are hidden when they arrive.
            for (int i = 0; i < 3; i++)
            {
                powerupImage[i].sprite = powerupImageSp;
                powerupImage[i].rectTransform.anchoredPosition = slotPlaces[i].anchoredPosition;
                powerupImage[i].transform.localScale = Vector3.one;
                powerupImage[i].SetNativeSize();
                powerupImage[i].gameObject.SetActive(true);
                SceneAttachment.AttachCoroutine(LerpScale(powerupImage[i].transform, Vector3.one * 2, 0.8f));
                SceneAttachment.AttachCoroutine(LerpAnchoredPosition(powerupImage[i].rectTransform, slotPlaces[1].anchoredPosition, 0.8f, powerupType, i == 1));
            }
        }
        
        private void OnRewardedVideoButtonClicked()
        {
            SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
            {
                {"type", "multiplier"},
                {"state", "click"}
            });
            GameServices.Audio.PlayEffect("uitap");
            GameServices.AdManager.ShowRewardedVideo(OnRewardedVideoReceived, OnRewardedVideoDismissed);
        }

        private void OnRewardedVideoReceived()
        {
            // Storing the current game index here is what makes UpdateRewardedButtonUI hide the
            // offer for the rest of this game.
            GameServices.ScoreManager.IncreaseScoreMultiplierToDB(1);
            GameServices.DB.SetInt("rewardedVideoShowedForScoreInGameIndex", GameServices.AnalyticsReceiverProvider.GetGameIndex());
            float y = GameServices.TowerDataManager.GetLinePosition().y;
            float x = Util.GetBottomXBoundaryOfMainCamera();
            GameObject crown = ObjectPool.GetInstance().GetObject("Crown");
            // The crown spawns one unit to the right of the x returned by the camera boundary
            // helper, at the height of the tower's line.
            crown.transform.position = new Vector3(x + 1.0f, y, 0);
            crown.SetActive(true);
 
            Vector3 b1 = highscoreIcon.transform.position;
            // The Bezier control point sits 2, 3 or 4 units to the right of the crown (the int
            // overload of Random.Range excludes its max) and 1 unit below it, giving the flight a
            // sideways arc.
            Vector3 b2 = new Vector3(crown.transform.position.x + UnityEngine.Random.Range(2, 5), crown.transform.position.y - 1, crown.transform.position.z);
            // The crown flies from its spawn point (b3) to the high-score icon (b1). When the
            // flight ends it is hidden and the multiplier label pops.
            SceneAttachment.AttachCoroutine(LerpBezierPosition(crown.transform, 1.2f, b1, b2,
                crown.transform.position));
            GameServices.Audio.PlayEffect("linepassed1");
            rewardedVideo.gameObject.SetActive(false);
            SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
            {
                {"type", "multiplier"},
                {"state", "success"}
            });
        }

        private void OnRewardedVideoDismissed()
        {
            UpdateRewardedButtonUI();
            SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
            {
                {"type", "multiplier"},
                {"state", "dismiss"}
            });
        }

        private void OnRewardedVideoLoaded(AdEvent e, AdEventData data)
        {
            UpdateRewardedButtonUI();
        }

        private void OnScoreChanged(int scoreValue)
        {
            score.text = scoreValue.ToString();
        }

        private void OnHighScoreChanged(int highscoreValue)
        {
            highscore.text = highscoreValue.ToString();
        }

        private void OnPieceCountChanged(int pieceCountValue)
        {
            pieceDrop.color = PieceColorUtil.GetPieceColor(GameServices.TowerDataManager.GetPieceColorIndex());
            activeInputCount = pieceCountValue;
            pieceCount.text = pieceCountValue.ToString();
            pieceCount.gameObject.SetActive(true);
            pieceCountOkImage.gameObject.SetActive(false);
            pieceCountTooMuchImage.gameObject.SetActive(false);
            
            UpdateRewardedButtonUI();
        }

        private void OnScoreMultiplierChanged(int scoreMultiplierValue)
        {
            scoreMultiplier.text = "x" + scoreMultiplierValue;
        }

        private void UpdateRewardedButtonUI()
        {
            // The offer needs GetLastPieceId() to return -1 and an ad to be available. Even then
            // it is shown only if the stored game index is lower than the current one. For
            // example, with stored 3 and current 4 the button shows; after a reward stores 4, it
            // stays hidden for game 4.
            if (GameServices.TowerDataManager.GetLastPieceId() == -1 &&
                GameServices.AdManager.CanShowRewardedVideo())
            {
                int gameIndex = ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>().GetGameIndex();
                // Defaults to 1 when nothing is stored, so on game index 1 the offer never shows.
                int lastRewardedGameIndex = GameServices.DB.GetInt("rewardedVideoShowedForScoreInGameIndex", 1);
                rewardedVideo.gameObject.SetActive(lastRewardedGameIndex < gameIndex);
                if (lastRewardedGameIndex < gameIndex)
                {
                    // Published on every call that finds the offer available, and this method runs
                    // on appear, piece-count change, ad load and dismissal, so "appear" can fire
                    // more than once per game.
                    SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
                    {
                        {"type", "multiplier"},
                        {"state", "appear"}
                    });
                }                
            }
            else 
            {
                rewardedVideo.gameObject.SetActive(false);
            }
        }

        private void OnInputPieceCountChanged(Dictionary<string, object> data)
        {
            int count = (int)data["count"];
            // Compares the player's current input count with the last piece total. With 5
            // available: an input of 3 shows "2" left, 5 shows the ok image and plays a success
            // sound, and 7 shows the too-much image.
            int availableCount = activeInputCount;

            if (count == 0)
            {
                pieceCount.gameObject.SetActive(true);
                // An empty input shows the score manager's live piece count rather than the cached
                // activeInputCount.
                pieceCount.text = GameServices.ScoreManager.PieceCount.ToString();
                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(false);
            }
            else if (count < availableCount)
            {
                pieceCount.gameObject.SetActive(true);
                pieceCount.text = (availableCount - count).ToString();
                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(false);
            }
            else if (count == availableCount)
            {
                pieceCount.gameObject.SetActive(false);
                pieceCount.text = availableCount.ToString();
                pieceCountOkImage.gameObject.SetActive(true);
                pieceCountTooMuchImage.gameObject.SetActive(false);
                GameServices.Audio.PlayEffect(AudioUtil.GetRandomInputSuccess());
            }
            else if (count > availableCount)
            {
                pieceCount.gameObject.SetActive(false);
                pieceCount.text = availableCount.ToString();
                pieceCountOkImage.gameObject.SetActive(false);
                pieceCountTooMuchImage.gameObject.SetActive(true);
            }
        }

        private void OnMultiplayerTextFloat(Dictionary<string, object> data)
        {
            GameObject multiplayerTextPopup = (GameObject)data["textGameObject"];
            // Offsets the flight target vertically by camera y plus tower height minus the tower
            // height limit. For example, camera y 10, height 30 and limit 35 give 5, so the text
            // aims 5 units below the multiplier label.
            float difference = Camera.main.transform.position.y + pool.towerHeight.height;
            difference -= TowerUtil.GetTowerHeightLimit();
            
            Vector3 b1 = new Vector3(scoreMultiplier.transform.position.x, scoreMultiplier.transform.position.y - difference, scoreMultiplier.transform.position.z);
            // The control point is placed the same way as for the crown: 2 to 4 units to the right
            // of the text and 1 unit below it.
            Vector3 b2 = new Vector3(multiplayerTextPopup.transform.position.x + UnityEngine.Random.Range(2, 5), multiplayerTextPopup.transform.position.y - 1, multiplayerTextPopup.transform.position.z);
            SceneAttachment.AttachCoroutine(LerpBezierPosition(multiplayerTextPopup.transform, 1.2f, b1, b2,
                multiplayerTextPopup.transform.position));
        }
        
        private void OnPowerupBubblePopped(Dictionary<string, object> data)
        {
            menuManager.Present<PowerupSpinPopup>();
        }
        
        private void OnTutorialStep(Dictionary<string, object> data)
        {
            // Each tutorial step re-checks completion, so taps stay blocked for the whole tutorial
            // and come back only when it is done.
            canvasGroup.blocksRaycasts = GameServices.TutorialManager.IsTutorialDone();
        }
        
        private void OnTutorialDone(Dictionary<string, object> data)
        {
            canvasGroup.blocksRaycasts = true;
        }

        /// <summary>
        /// Blocks taps while power-up or reward animations play. LerpAnchoredPosition clears this
        /// state when its animation ends; until the tutorial is done its block stays.
        /// </summary>
        private void OnAnimationStateChanged(bool isAnimationRunning)
        {
            // Taps are allowed only when no animation is running and the tutorial is complete;
            // either condition alone disables the canvas group's raycasts.
            canvasGroup.blocksRaycasts = !isAnimationRunning && GameServices.TutorialManager.IsTutorialDone();
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            // The analytics game-duration timer is paused while the app is in the background and
            // resumed on return.
            DurationManager gameDuration =	ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>().gameDuration;
            if (pauseStatus)
            {
                gameDuration.PauseDuration();
            }
            else
            {
                gameDuration.ContinueDuration();
            }
        }

        // Function for getting a position on a Quadratic Bezier curve
        public Vector3 Bezier(float t, Vector3 a, Vector3 b, Vector3 c)
        {
            // Uses de Casteljau's form: t = 0 returns a, t = 1 returns c, and t = 0.5 gives 0.25a
            // + 0.5b + 0.25c.
            Vector3 ab = Vector3.Lerp(a, b, t);
            Vector3 bc = Vector3.Lerp(b, c, t);
            return Vector3.Lerp(ab, bc, t);
        }

        IEnumerator LerpBezierPosition(Transform inputTransform, float time, Vector3 b1, Vector3 b2, Vector3 b3)
        {
            // t = time / originalTime runs from 1 down to 0, so the path starts at b3 (the current
            // position) and ends at b1. On the last frame t can dip slightly below 0, and the snap
            // after the loop places the object exactly on b1.
            float originalTime = time;

            while (time > 0)
            {
                // Unscaled delta time keeps these effects moving even when time scale is 0, for
                // example under the pause popup.
                time -= Time.unscaledDeltaTime;
                inputTransform.position = Bezier(time / originalTime, b1, b2, b3);
                yield return null;
            }

            inputTransform.position = b1;
            inputTransform.gameObject.SetActive(false);
            // Shared ending for both the crown and the floating multiplier text: hide the flyer,
            // apply the multiplier action, pop the label's parent to 1.5x and shrink it back to
            // scale one over 0.15 s, then burst 50 confetti particles.
            GameServices.ScoreManager.SetScoreMultiplierAction();
            scoreMultiplier.transform.parent.transform.localScale *= 1.5f;
            SceneAttachment.AttachCoroutine(LerpScale(scoreMultiplier.transform.parent.transform, Vector3.one,0.15f));
            confetti.Emit(50);
        }

        IEnumerator LerpScale(Transform transform, Vector3 targetScale, float time, bool isHitAnimation = false, Vector3 oldScale = new Vector3())
        {
            Vector3 originalScale = transform.localScale;
            float originalTime = time;

            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                // Lerps from the target back toward the original as time falls, so t = 1 is the
                // starting scale and t = 0 is the target.
                transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
                yield return null;
            }

            transform.localScale = targetScale;
            
            // A hit animation chains a 0.15 s return to oldScale. The default oldScale of zero is
            // used only when isHitAnimation is true, so callers must pass it in that case.
            if (isHitAnimation)
            {
                SceneAttachment.AttachCoroutine(LerpScale(transform, oldScale, 0.15f));
            }
        }

        IEnumerator LerpPosition(Transform transform, Vector3 targetPos, float time, Transform hitTransform = null)
        {
            Vector3 originalPos = transform.position;
            float originalTime = time;

            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                transform.position = Vector3.Lerp(targetPos, originalPos, time / originalTime);
                yield return null;
            }

            transform.position = targetPos;
            // The flying image is hidden on arrival, before the hit pulse on the target begins.
            transform.gameObject.SetActive(false);

            if (hitTransform != null)
            {
                Vector3 oldScale = hitTransform.localScale;
                // Pulses the target to 1.3x and back over 0.15 s each, for example from scale 1 to
                // 1.3 and back to 1.
                SceneAttachment.AttachCoroutine(LerpScale(hitTransform, oldScale * 1.3f, 0.15f, true, oldScale));
            }
        }
        
        IEnumerator LerpAnchoredPosition(RectTransform rectTransform, Vector2 targetPos, float time,  int type, bool moveToButton = false)
        {
            Vector2 originalPos = rectTransform.anchoredPosition;
            float originalTime = time;
    
            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                // Moves in the UI's anchored space, unlike LerpPosition, which works in world
                // position.
                rectTransform.anchoredPosition = Vector2.Lerp(targetPos, originalPos, time / originalTime);
                yield return null;
            }
            
            rectTransform.anchoredPosition = targetPos;
            
            if (moveToButton)
            {
                // Type 0 flies to the hammer, type 1 to the freeze button and type 2 to the
                // multiplier label; the multiplier image shrinks to 0.4x instead of 0.8x.
                if (type == 0)
                {
                    SceneAttachment.AttachCoroutine(LerpScale(rectTransform.transform, Vector3.one * 0.8f, 0.5f));
                    SceneAttachment.AttachCoroutine(LerpPosition(rectTransform.transform, hammer.transform.position, 0.5f, hammer.transform));
                }
                else if (type == 1)
                {
                    SceneAttachment.AttachCoroutine(LerpScale(rectTransform.transform, Vector3.one * 0.8f, 0.5f));
                    SceneAttachment.AttachCoroutine(LerpPosition(rectTransform.transform, freeze.transform.position, 0.5f, freeze.transform));
                }
                else if (type == 2)
                {
                    SceneAttachment.AttachCoroutine(LerpScale(rectTransform.transform, Vector3.one * 0.4f, 0.5f));
                    SceneAttachment.AttachCoroutine(LerpPosition(rectTransform.transform, scoreMultiplier.transform.position, 0.5f, scoreMultiplier.transform.parent));
                }
                
                // Matches the 0.5 s flight, so the counts refresh and the animation flag clears as
                // the image lands. The flag clear runs OnAnimationStateChanged, which re-enables
                // taps if the tutorial is done.
                Util.RealTimeDelayedCall(0.5f, () =>
                {
                    GameServices.ScoreManager.SetScoreMultiplierAction();
                    hammerCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER).ToString();
                    hammer.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER) > 0;
            
                    freezeCount.text = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE).ToString();
                    freeze.interactable = GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE) > 0;
                    
                    GameServices.AnimationManager.SetAnimationRunningState(false);
                });
            }
            else
            {
                // The side copies are hidden and reset to scale one, so the next power-up win can
                // reuse them from a clean state.
                rectTransform.transform.gameObject.SetActive(false);
                rectTransform.transform.localScale = Vector3.one;
            }
        }
    }
}
