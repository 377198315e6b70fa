/*
 * Analytics bridge. Start subscribes one handler per bus event, and each handler reads the event's
 * payload and passes it on through AnalyticsUtils. Game start also advances the saved game
 * counters and starts the duration clock. The end-of-game handler stops that clock and reports the
 * play time along with the score and the used hammer and freeze counts. Power-up, rewarded video
 * and offer payloads are forwarded as string maps built by ToEventData.
 */
using System.Collections.Generic;

namespace BrataRen.PaintTower.Analytics
{
    using BrataRen.Framework.Services;
    using BrataRen.PaintTower.Bus;

    /// <summary>
    ///     Turns the game's bus events into analytics events and keeps the game index and duration.
    /// </summary>
    public class AnalyticsReceiverProvider : IService
    {
        /// <summary>
        /// Started on START_GAME and stopped on END_GAME; the reported value is whatever it has
        /// accumulated in between.
        /// </summary>
        public DurationManager gameDuration = new DurationManager();

        public void Awake()
        {
        }

        public void Start()
        {
            // Subscriptions are made in Start, so events published before this service's Start
            // runs go unrecorded.
            SimpleBus.SubscribeGameEvent(GameEvent.START_GAME, this.OnStartGame);
            SimpleBus.SubscribeGameEvent(GameEvent.END_GAME, this.OnEndGame);
            SimpleBus.SubscribeGameEvent(GameEvent.UI_ACTION, this.OnUIAction);
            SimpleBus.SubscribeGameEvent(GameEvent.TUTORIAL, this.OnTutorial);
            SimpleBus.SubscribeGameEvent(GameEvent.POWERUP, this.OnPowerup);
            SimpleBus.SubscribeGameEvent(GameEvent.REWARDED_VIDEO_ACTION, this.OnRewardedVideoAction);
            SimpleBus.SubscribeGameEvent(GameEvent.OFFER_ACTION, this.OnOfferAction);
        }

        public void Destroy()
        {
        }

        /// <summary>
        /// -1 until the first game starts.
        /// </summary>
        public int GetGameIndex()
        {
            return GameServices.DB.GetInt(Constants.DBKeys.GAME_INDEX, -1);
        }

        private void OnStartGame(Dictionary<string, object> data)
        {
            // The stored index begins at -1, so the first game writes 0 and the next writes 1. The
            // single-mode index follows the same scheme but counts only single-mode games.
            GameServices.DB.SetInt(Constants.DBKeys.GAME_INDEX, this.GetGameIndex() + 1);
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                int singleIndex = GameServices.DB.GetInt(Constants.DBKeys.SINGLE_MODE_GAME_INDEX, -1);
                GameServices.DB.SetInt(Constants.DBKeys.SINGLE_MODE_GAME_INDEX, singleIndex + 1);
            }
            this.gameDuration.StartDuration();
            // The payload must carry the type key: a missing key throws from the dictionary
            // indexer, and a null payload throws before anything is sent.
            AnalyticsUtils.SendStartEvent(data[Constants.Analytics.TYPE].ToString());
        }

        private void OnEndGame(Dictionary<string, object> data)
        {
            // Stopping the clock here returns the accumulated seconds; the score and power-up
            // counts are read from their services at the moment the event arrives.
            AnalyticsUtils.SendEvent(Constants.Analytics.ENDGAME, new Dictionary<string, string>
            {
                { Constants.Analytics.TYPE, data[Constants.Analytics.TYPE].ToString() },
                { Constants.Analytics.DURATION, this.gameDuration.StopDuration().ToString() },
                { Constants.DBKeys.SCORE, GameServices.ScoreManager.Score.ToString() },
                { Constants.Event.HAMMER, GameServices.PowerupManager.GetUsedHammerCount().ToString() },
                { Constants.Event.FREEZE, GameServices.PowerupManager.GetUsedFreezeCount().ToString() }
            });
        }

        private void OnUIAction(Dictionary<string, object> data)
        {
            AnalyticsUtils.SendUIEvent(data[Constants.Analytics.TYPE].ToString(), data[Constants.Analytics.SCREEN].ToString());
        }

        private void OnTutorial(Dictionary<string, object> data)
        {
            AnalyticsUtils.SendTutorialEvent(data[Constants.Analytics.STEP].ToString(), string.Empty);
        }

        private void OnPowerup(Dictionary<string, object> data)
        {
            AnalyticsUtils.SendEvent("powerup", ToEventData(data));
        }

        private void OnRewardedVideoAction(Dictionary<string, object> data)
        {
            AnalyticsUtils.SendEvent(Constants.Event.REWARDED_VIDEO, ToEventData(data));
        }

        private void OnOfferAction(Dictionary<string, object> data)
        {
            AnalyticsUtils.SendEvent("offer", ToEventData(data));
        }

        private static Dictionary<string, string> ToEventData(Dictionary<string, object> data)
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            foreach (KeyValuePair<string, object> pair in data)
            {
                // Each value is turned into text with ToString, so every value in the payload must
                // be non-null.
                eventData[pair.Key] = pair.Value.ToString();
            }
            return eventData;
        }
    }
}
