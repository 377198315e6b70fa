/*
 * Main menu screen that wires the play, settings, store, theme and level-select buttons, each of
 * which plays a sound and publishes a UI_ACTION event tagged with the main_menu screen. UpdateUI
 * shows the high score, the score, progress as last level out of 99 and the theme toggle state,
 * and it hides the remove-ads and starter-pack buttons until the store has fetched products.
 * Update then checks the starter pack every frame, hiding its button when no offer stands or
 * products are unfetched, and otherwise refreshing its countdown or hiding it once bought. Store
 * bus events are subscribed in InitBeforeEnable and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    public class MainMenu : Menu
    {
        public Button play;

        public Button settings;

        public Button removeAds;
        public Button starterPack;
        public Button theme;
        public Button level;
        public TextMeshProUGUI timeRemaining;

        public TextMeshProUGUI lastLevelId;
        public TextMeshProUGUI highscore;
        public TextMeshProUGUI score;

        private void Start()
        {
            play.onClick.AddListener(OnClickPlayButton);
            settings.onClick.AddListener(OnClickSettingsButton);
            removeAds.onClick.AddListener(OnClickRemoveAdsButton);
            starterPack.onClick.AddListener(OnClickStarterPackButton);
            theme.onClick.AddListener(OnClickThemeChangeButton);
            level.onClick.AddListener(OnClickLevelButton);
            GameServices.ScoreManager.OnHighScoreChanged += OnHighScoreChanged;
            UpdateUI();
        }

        private void Update()
        {
            // Both conditions are checked every frame: UpdateUI may show the starter-pack button,
            // but this hides it again as soon as either condition fails.
            if (GameServices.StoreManager.IsStarterPackOffered() && GameServices.StoreManager.didFetchProducts)
            {
                UpdateStarterPackRemainingTime();
            }
            else
            {
                starterPack.gameObject.SetActive(false);
            }
        }

        private void UpdateStarterPackRemainingTime()
        {
            var item = GameServices.StoreManager.GetStoreItemWithID("painttower_starterpack");

            // A bought pack hides the button and skips the timer update.
            if (item.isPurchased)
            {
                starterPack.gameObject.SetActive(false);
                return;
            }

            GameServices.StoreManager.UpdateStarterPackRemainingTime();
            timeRemaining.text = GameServices.StoreManager.GetStarterPackRemainingTimeString();
        }

        private void OnDestroy()
        {
            play.onClick.RemoveAllListeners();
            settings.onClick.RemoveAllListeners();
            removeAds.onClick.RemoveAllListeners();
            theme.onClick.RemoveAllListeners();
            level.onClick.RemoveAllListeners();
            GameServices.ScoreManager.OnHighScoreChanged -= OnHighScoreChanged;

            // These three match the subscriptions made in InitBeforeEnable.
            SimpleBus.UnSubscribeGameEvent(GameEvent.UPDATE_STORE_UI, OnUpdateUI);
            SimpleBus.UnSubscribeGameEvent(GameEvent.SET_OFFER_TIME, OnSetOfferTime);
            SimpleBus.UnSubscribeGameEvent(GameEvent.OFFER_ACTION, OnSetOfferAction);
        }

        protected override void InitBeforeEnable()
        {
            base.InitBeforeEnable();
            SimpleBus.SubscribeGameEvent(GameEvent.UPDATE_STORE_UI, OnUpdateUI);
            SimpleBus.SubscribeGameEvent(GameEvent.SET_OFFER_TIME, OnSetOfferTime);
            SimpleBus.SubscribeGameEvent(GameEvent.OFFER_ACTION, OnSetOfferAction);
        }

        protected override void OnBeforeAppear()
        {
            base.OnBeforeAppear();
            if (GameServices.StoreManager.IsStarterPackOffered())
            {
                GameServices.StoreManager.UpdateStarterPackRemainingTime();
                var starterPackTimeSpan = GameServices.StoreManager.GetStarterPackRemainingTimeSpan();
                // The visible event goes out only while time remains and carries the remaining
                // seconds as its cooldown.
                if (starterPackTimeSpan.TotalSeconds > 0)
                {
                    SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object>()
                    {
                        {"offer_name", "starterpack"},
                        {"type", "visible"},
                        {"cooldown", starterPackTimeSpan.TotalSeconds}
                    });
                }
            }

            UpdateUI();
        }

        private void UpdateUI()
        {
            // Theme id 0 shows the toggle as on; any other id shows it off.
            var isEnable = GameServices.ThemeManager.GetThemeId() == 0;
            theme.GetComponent<ToggleButton>().Toggle(isEnable);
            theme.GetComponent<ToggleButtonColor>().Toggle(isEnable);

            OnHighScoreChanged(GameServices.ScoreManager.Highscore);

            score.text = GameServices.ScoreManager.Score + "";
            // The total of 99 matches the 99 buttons LevelsMenu builds.
            lastLevelId.text = GameServices.LevelDataManager.GetLastLevelId() + "/" + 99;
            // Level select is reachable only after the tutorial is done.
            level.gameObject.SetActive(GameServices.TutorialManager.IsTutorialDone());

            if (GameServices.StoreManager.didFetchProducts)
            {
                removeAds.gameObject.SetActive(!GameServices.AdManager.IsRemoveAds());
                starterPack.gameObject.SetActive(GameServices.StoreManager.IsStarterPackOffered());
            }
            else
            {
                removeAds.gameObject.SetActive(false);
                starterPack.gameObject.SetActive(false);
            }
        }

        public void OnSetOfferTime(Dictionary<string, object> data)
        {
            // The payload must contain timeRemaining, because the indexer throws otherwise, but
            // the text shown comes from the store manager.
            var timeStr = data["timeRemaining"].ToString();

            timeRemaining.text = GameServices.StoreManager.GetStarterPackRemainingTimeString();
        }

        public void OnSetOfferAction(Dictionary<string, object> data)
        {
            var type = data["type"].ToString();
            // Only an expire action changes this menu; visible and click actions, including the
            // ones this menu publishes, pass through.
            if (type.Equals("expire"))
            {
                starterPack.gameObject.SetActive(false);
            }
        }

        private void OnClickPlayButton()
        {
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "play"}, {"screen", "main_menu"}
                });
            GameServices.Audio.PlayEffect("play");
            // Starts single mode, as opposed to the level mode that LevelsMenu starts.
            Main.Instance.Play(GameMode.SINGLE);
        }

        private void OnClickSettingsButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "settings"}, {"screen", "main_menu"}
                });
            menuManager.Present<SettingsMenu>(false);
        }

        private void OnClickRemoveAdsButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "remove_ads"}, {"screen", "main_menu"}
                });

            SimpleBus.PublishGameEvent(GameEvent.SET_PRODUCT, new Dictionary<string, object>
            {
                {"id", "painttower_removeads"}
            });
            menuManager.Present<StorePopup>(false);
        }

        private void OnClickStarterPackButton()
        {
            GameServices.Audio.PlayEffect("uitap");

            // Remaining time is two days minus the time since the pack's timestamp, read as
            // seconds. After 10 hours it is 172800 − 36000 = 136800 seconds, and past two days it
            // goes negative.
            var elapsedSeconds = Util.GetTime() - GameServices.StoreManager.GetStarterPackTimeStamp();
            var starterPackTimeSpan = TimeSpan.FromSeconds(elapsedSeconds);
            var offerCooldownSpan = TimeSpan.FromDays(2);
            var remainingSpan = offerCooldownSpan.Subtract(starterPackTimeSpan);

            SimpleBus.PublishGameEvent(GameEvent.OFFER_ACTION, new Dictionary<string, object>()
            {
                {"offer_name", "starterpack"},
                {"type", "click"},
                {"cooldown", remainingSpan.TotalSeconds}
            });
            SimpleBus.PublishGameEvent(GameEvent.SET_PRODUCT, new Dictionary<string, object>
            {
                {"id", "painttower_starterpack"}
            });
            menuManager.Present<StorePopup>(false);
        }

        private void OnClickThemeChangeButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            // The theme is toggled first so that UpdateUI redraws the toggle from the new id.
            GameServices.ThemeManager.ToggleThemeId();
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "theme_change"}, {"screen", "main_menu"}
                });
            UpdateUI();
        }

        private void OnClickLevelButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION,
                new Dictionary<string, object>
                {
                    {"type", "level"}, {"screen", "main_menu"}
                });
            menuManager.Present<LevelsMenu>(false);
        }

        private void OnUpdateUI(Dictionary<string, object> data)
        {
            UpdateUI();
        }

        /// <summary>
        /// Also called from UpdateUI, so the label is filled before any change event arrives.
        /// </summary>
        private void OnHighScoreChanged(int highscoreValue)
        {
            highscore.text = highscoreValue + "";
        }
    }
}
