/*
 * Power-up spin popup. Appearing freezes scaled time and starts a spin, which draws one of four
 * outcomes at once and reveals it after a two-second delay. A win grants and saves the power-up,
 * closes the popup and publishes POWERUP_WIN. A loss shows a retry text, a close button and, when
 * a rewarded video is available, a respin button; a successful video runs Spin again. Button
 * clicks publish UI_ACTION events, and the video flow publishes REWARDED_VIDEO_ACTION with appear,
 * click, success or dismiss.
 */
using System.Collections.Generic;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// Spins for a power-up (hammer, freeze or x5 multiplier) or nothing; a lost spin can be retried
    /// with a rewarded video. Game time stops while it is shown.
    /// </summary>
    public class PowerupSpinPopup : Menu
    {
        private const float SPIN_DURATION = 2f;
        /// <summary>
        /// The outcome value that means no power-up; it is also the top of the random range, so the
        /// spin draws from 0 to 3.
        /// </summary>
        private const int LOST = 3;

        public Button respin;
        public Button close;
        public TextMeshProUGUI resultText;

        protected override void InitBeforeEnable()
        {
            base.InitBeforeEnable();
            respin.onClick.AddListener(OnClickRespinButton);
            close.onClick.AddListener(OnClickCloseButton);
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();
            Time.timeScale = 0;
            Spin();
        }

        protected override void OnBeforeDisappear()
        {
            base.OnBeforeDisappear();
            Time.timeScale = 1;
        }

        private void Spin()
        {
            // Both buttons stay hidden and the text stays blank until the result is revealed, so a
            // respin cannot start a second spin midway.
            respin.gameObject.SetActive(false);
            close.gameObject.SetActive(false);
            resultText.text = "";
            GameServices.Audio.PlayEffect("powerupspin");
            // Unity's integer Random.Range excludes its upper bound, so Range(0, 4) yields 0, 1, 2
            // or 3, each with a one-in-four chance; only 3 loses.
            int result = Random.Range(0, LOST + 1);
            // The result is fixed now and only shown later; timeScale is 0 here, so the delay is
            // handed to RealTimeDelayedCall.
            Util.RealTimeDelayedCall(SPIN_DURATION, () => OnSpinEnded(result));
        }

        private void OnSpinEnded(int result)
        {
            if (result == LOST)
            {
                GameServices.Audio.PlayEffect("powerupspinlost");
                resultText.text = "Try again";
                bool canRespin = GameServices.AdManager.CanShowRewardedVideo();
                respin.gameObject.SetActive(canRespin);
                close.gameObject.SetActive(true);
                if (canRespin)
                {
                    PublishVideoAction("appear");
                }
                return;
            }

            // Outcomes 0 to 2 are cast straight to PowerupType, so the spin can only award the
            // PowerupType values numbered 0, 1 and 2.
            PowerupType type = (PowerupType)result;
            GameServices.Audio.PlayEffect("powerupspinwin");
            resultText.text = type == PowerupType.MULTIPLAYER_5 ? "x5" : type.ToString();
            GameServices.PowerupManager.AddPowerupData(type);
            GameServices.PowerupManager.SavePowerupData();
            // InGameMenu's fly-in animation clears the running state when it lands.
            GameServices.AnimationManager.SetAnimationRunningState(true);
            Close();
            SimpleBus.PublishGameEvent(GameEvent.POWERUP_WIN, new Dictionary<string, object>
            {
                {"type", (int)type}
            });
        }

        private void OnClickRespinButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction("respin");
            PublishVideoAction("click");
            GameServices.AdManager.ShowRewardedVideo(() =>
            {
                PublishVideoAction("success");
                Spin();
            }, () => PublishVideoAction("dismiss"));
        }

        private void OnClickCloseButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction("close");
            Close();
        }

        private void Close()
        {
            // Closes through the manager only while this popup is among its open popups; otherwise
            // the call does nothing.
            if (menuManager.GetPopups().Contains(this))
            {
                menuManager.Close<PowerupSpinPopup>();
            }
        }

        private void PublishUIAction(string type)
        {
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", type},
                {"screen", "powerup_spin_menu"}
            });
        }

        private void PublishVideoAction(string state)
        {
            SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
            {
                {"type", "respin"},
                {"state", state}
            });
        }
    }
}
