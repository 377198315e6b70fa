/*
 * Pause popup that freezes scaled game time while it is shown and offers resume, restart and home.
 * The three buttons are wired once in InitBeforeEnable. Each handler first reports the choice
 * through PublishUIAction, then closes the popup through the menu manager; restart and home then
 * go on to Main. Time.timeScale drops to 0 before the popup appears and returns to 1 before it
 * disappears.
 */
using System.Collections.Generic;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// Stops game time while shown; resume, restart or go home.
    /// </summary>
    public class PausePopup : Menu
    {
        public Button resume;
        public Button restart;
        public Button home;

        protected override void InitBeforeEnable()
        {
            base.InitBeforeEnable();
            resume.onClick.AddListener(OnClickResumeButton);
            restart.onClick.AddListener(OnClickRestartButton);
            home.onClick.AddListener(OnClickHomeButton);
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();
            Time.timeScale = 0;
        }

        protected override void OnBeforeDisappear()
        {
            base.OnBeforeDisappear();
            Time.timeScale = 1;
        }

        private void OnClickResumeButton()
        {
            PublishUIAction("resume");
            menuManager.Close<PausePopup>();
        }

        private void OnClickRestartButton()
        {
            PublishUIAction("restart");
            menuManager.Close<PausePopup>();
            Main.Instance.Restart();
        }

        private void OnClickHomeButton()
        {
            PublishUIAction("home");
            menuManager.Close<PausePopup>();
            Main.Instance.EndGame(true);
        }

        /// <summary>
        /// Plays the tap sound and publishes a UI_ACTION event whose screen is always pause_menu,
        /// which AnalyticsReceiverProvider forwards to analytics.
        /// </summary>
        private void PublishUIAction(string type)
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", type},
                {"screen", "pause_menu"}
            });
        }
    }
}
