/*
 * Second-chance popup offered at game over. Watching the rewarded video to the end runs
 * OnRewardedVideoReceived, which rolls the tower and power-ups back to the reward snapshot,
 * announces the power-up change, clears the game-over state and closes the popup. Declining ends
 * the game through Main. Each step publishes UI_ACTION or REWARDED_VIDEO_ACTION events tagged
 * second_chance for analytics.
 */
using System.Collections.Generic;
using Entitas;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Bus;
using UnityEngine.UI;

namespace BrataRen.MenuSystem
{
    /// <summary>
    /// Second chance at game over: a rewarded video brings back the tower of the last passed line.
    /// </summary>
    public class RewardPopup : Menu
    {
        public Button watchVideo;
        public Button decline;

        protected override void InitBeforeEnable()
        {
            base.InitBeforeEnable();
            watchVideo.onClick.AddListener(OnClickWatchVideoButton);
            decline.onClick.AddListener(OnClickDeclineButton);
        }

        protected override void OnAfterAppear()
        {
            PublishVideoAction("appear");
        }

        private void OnClickWatchVideoButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", "yes"},
                {"screen", "reward_menu"}
            });
            PublishVideoAction("click");
            // The popup stays open if the video is dismissed; only the success callback closes it.
            GameServices.AdManager.ShowRewardedVideo(OnRewardedVideoReceived, () => PublishVideoAction("dismiss"));
        }

        private void OnClickDeclineButton()
        {
            GameServices.Audio.PlayEffect("uitap");
            SimpleBus.PublishGameEvent(GameEvent.UI_ACTION, new Dictionary<string, object>
            {
                {"type", "no"},
                {"screen", "reward_menu"}
            });
            Main.Instance.EndGame(false);
        }

        private void OnRewardedVideoReceived()
        {
            Pool pool = Pools.sharedInstance.game;
            // The tower and the power-ups are restored before POWERUP_UPDATED is published, so
            // listeners to that event read the restored counts.
            GameServices.TowerDataManager.RestoreRewardTowerData();
            GameServices.PowerupManager.SetPowerupsToRewardTowerPowerups();
            SimpleBus.PublishGameEvent(GameEvent.POWERUP_UPDATED, null);
            GameServices.AnimationManager.SetAnimationRunningState(false);
            pool.isReward = true;
            // The game-over component is removed only when present, because Entitas rejects
            // removing a component the entity does not have.
            if (pool.hasGameOver)
            {
                pool.RemoveGameOver();
            }
            PublishVideoAction("success");
            menuManager.Close<RewardPopup>();
        }

        private void PublishVideoAction(string state)
        {
            SimpleBus.PublishGameEvent(GameEvent.REWARDED_VIDEO_ACTION, new Dictionary<string, object>
            {
                {"type", "second_chance"},
                {"state", state}
            });
        }
    }
}
