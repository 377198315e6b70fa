/*
 * Settings screen whose buttons are wired once in InitBeforeEnable. Every click plays the tap
 * sound and publishes a UI_ACTION event for the settings_menu screen. It then acts: it toggles
 * audio, opens the privacy settings, opens a URL, asks for products to be fetched, or returns to
 * MainMenu. Rating first marks the app as rated through Main.
 */
using System.Collections.Generic;
using BrataRen.Framework.Core;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// Sound and music, privacy settings, rating, about, contact and restoring purchases.
    /// </summary>
    public class SettingsMenu : Menu
    {
        public Button sound;
        public Button music;
        public Button privacySettings;
        public Button rate;
        public Button about;
        public Button contact;
        public Button restorePurchases;
        public Button close;

        protected override void InitBeforeEnable()
        {
            base.InitBeforeEnable();
            sound.onClick.AddListener(() => OnClickAudioButton("sound_on", "sound_off"));
            music.onClick.AddListener(() => OnClickAudioButton("music_on", "music_off"));
            privacySettings.onClick.AddListener(OnClickPrivacySettingsButton);
            rate.onClick.AddListener(OnClickRateButton);
            about.onClick.AddListener(() => OpenURL("about", GDPRClientServiceConsts.Urls.TERMS_OF_SERVICE));
            contact.onClick.AddListener(() => OpenURL("contact", GDPRClientServiceConsts.Urls.PRIVACY_POLICY));
            restorePurchases.onClick.AddListener(OnClickRestorePurchasesButton);
            close.onClick.AddListener(OnClickCloseButton);
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();
            // The toggles are refreshed each time the menu appears, so they match audio state
            // changed elsewhere.
            UpdateUI();
        }

        private void UpdateUI()
        {
            // Both toggles show the same state, read from the audio service's single muted flag,
            // so pressing either one updates both.
            bool isOn = !GameServices.Audio.IsMuted();
            sound.GetComponent<ToggleButton>().Toggle(isOn);
            music.GetComponent<ToggleButton>().Toggle(isOn);
        }

        private void OnClickAudioButton(string onType, string offType)
        {
            // The toggle runs first so that the event names the new state: muting yields offType
            // and unmuting yields onType, for example sound_off or sound_on for the sound button.
            GameServices.Audio.ToggleAudio();
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction(GameServices.Audio.IsMuted() ? offType : onType);
            UpdateUI();
        }

        private void OnClickPrivacySettingsButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction("privacy_settings");
            GameServices.GetGDPRClientService().ShowPrivacyPolicySettings();
        }

        private void OnClickRateButton()
        {
            Main.Instance.SetAppRated();
            OpenURL("rating", "market://details?id=" + AppSettings.bundleIdentifier);
        }

        private void OpenURL(string type, string url)
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction(type);
            Application.OpenURL(url);
        }

        private void OnClickRestorePurchasesButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction("restore_purchase");
            // StorePopup fetches the products and applies the restored ones.
            SimpleBus.PublishGameEvent(GameEvent.FETCH_PRODUCTS, null);
        }

        private void OnClickCloseButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            PublishUIAction("close");
            // Closing goes back by presenting MainMenu; no popup is closed here.
            menuManager.Present<MainMenu>(false);
        }

        private void PublishUIAction(string type)
        {
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", type},
                {"screen", "settings_menu"}
            });
        }
    }
}
