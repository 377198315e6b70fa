/*
 * Tracks each powerup's remaining count and the piece ids it has been applied to, plus a snapshot
 * copy that can be restored later. In single mode, each LINE_REACHED event copies the live
 * powerups into the snapshot. SetPowerupsToRewardTowerPowerups copies the snapshot back, and both
 * copies use fresh lists so the two never share a used-piece list. Both dictionaries are stored as
 * JSON outside level mode. Count and used-id changes stay in memory until a save method runs, and
 * per-session use counters are kept apart from the stored counts.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.PaintTower
{
    using BrataRen.Framework.Services;
    using BrataRen.PaintTower.Bus;
    using BrataRen.PaintTower.Entitas;

    using Newtonsoft.Json;

    public class PowerupManager : IService
    {
        #region MEMBERS

        /// <summary>
        /// Live powerup state keyed by type; only types already present can be counted, used or
        /// tagged with piece ids.
        /// </summary>
        public Dictionary<PowerupType, PowerupData> powerups;

        /// <summary>
        /// Snapshot taken when a line is reached in single mode and restored by
        /// SetPowerupsToRewardTowerPowerups.
        /// </summary>
        public Dictionary<PowerupType, PowerupData> rewardTowerPowerups;

        /// <summary>
        /// Uses counted in this session by UsePowerup; they are never saved and are cleared only by
        /// ResetUsedPowerupCounts.
        /// </summary>
        private int usedHammer;
        private int usedFreeze;

        #endregion

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.LoadPowerupData();
        }

        public void Start()
        {
            SimpleBus.SubscribeGameEvent(GameEvent.LINE_REACHED, this.OnLineReached);
        }

        #endregion

        #region POWERUP DATA OPERATIONS

        public void LoadPowerupData()
        {
            if (GameServices.DB.HasKey("powerup"))
            {
                string dbData = GameServices.DB.GetString("powerup", string.Empty);
                this.powerups =
                    JsonConvert.DeserializeObject<Dictionary<PowerupType, PowerupData>>(dbData);
                // Stored live data may come without a snapshot, in which case one is created from
                // the loaded powerups and stored.
                if (GameServices.DB.HasKey("rewardpowerup"))
                {
                    string rewardData = GameServices.DB.GetString("rewardpowerup", string.Empty);
                    this.rewardTowerPowerups =
                        JsonConvert.DeserializeObject<Dictionary<PowerupType, PowerupData>>(rewardData);
                }
                else
                {
                    this.rewardTowerPowerups = new Dictionary<PowerupType, PowerupData>();
                    // The null argument is never read; the snapshot is only filled in single mode
                    // and stays empty otherwise.
                    this.OnLineReached(null);
                    this.SaveRewardPowerupData();
                }
            }
            else
            {
                // First run: one hammer and one freeze with no used pieces, saved and then
                // snapshotted.
                this.InitPowerupData();
                this.SavePowerupData();
                this.rewardTowerPowerups = new Dictionary<PowerupType, PowerupData>();
                this.OnLineReached(null);
                this.SaveRewardPowerupData();
            }
        }

        public void InitPowerupData()
        {
            this.powerups = new Dictionary<PowerupType, PowerupData>();
            PowerupData hammer = new PowerupData {type = PowerupType.HAMMER, count = 1, usedPieceIds = new List<int>()};
            this.powerups.Add(hammer.type, hammer);
            PowerupData freeze = new PowerupData
                                     {
                                         type = PowerupType.FREEZE,
                                         count = 1,
                                         usedPieceIds = new List<int>()
                                     };
            this.powerups.Add(freeze.type, freeze);
        }

        public void ResetLastUsedPieceIds()
        {
            // Keys are copied to a list first because entries are reassigned inside the loop,
            // which would break enumerating the dictionary itself.
            List<PowerupType> types = new List<PowerupType>(this.powerups.Keys);
            foreach (PowerupType type in types)
            {
                // Each entry is read, changed and written back, so the change reaches the
                // dictionary even when entries are copied on read.
                PowerupData temp = this.powerups[type];
                temp.usedPieceIds.Clear();
                this.powerups[type] = temp;
            }
            
            this.SavePowerupData();

            types = new List<PowerupType>(this.rewardTowerPowerups.Keys);
            foreach (PowerupType type in types)
            {
                PowerupData temp = this.rewardTowerPowerups[type];
                temp.usedPieceIds.Clear();
                this.rewardTowerPowerups[type] = temp;
            }

            this.SaveRewardPowerupData();
        }

        public void ResetUsedPowerupCounts()
        {
            this.usedFreeze = 0;
            this.usedHammer = 0;
        }
        #endregion

        #region POWERUP OPERATIONS

        public void OnLineReached(Dictionary<string, object> data)
        {
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                // The snapshot takes copies of the used piece lists, so later uses stay out of it.
                this.rewardTowerPowerups.Clear();
                List<PowerupType> types = new List<PowerupType>(this.powerups.Keys);
                foreach (PowerupType type in types)
                {
                    PowerupData snapshot = this.powerups[type];
                    snapshot.usedPieceIds = new List<int>(snapshot.usedPieceIds);
                    this.rewardTowerPowerups.Add(type, snapshot);
                }
            }
        }

        public void SetPowerupsToRewardTowerPowerups()
        {
            // The live set is replaced entirely, so a type missing from the snapshot is gone
            // afterwards.
            this.powerups.Clear();
            List<PowerupType> types = new List<PowerupType>(this.rewardTowerPowerups.Keys);
            foreach (PowerupType type in types)
            {
                PowerupData data = this.rewardTowerPowerups[type];
                // A new list is made so later uses leave the snapshot untouched and a second
                // restore gives the same state.
                data.usedPieceIds = new List<int>(data.usedPieceIds);
                this.powerups.Add(type, data);
            }
            this.SavePowerupData();
        }

        public void AddUsedPieceIdForPowerup(PowerupType type, int id)
        {
            if (this.powerups.ContainsKey(type))
            {
                PowerupData data = this.powerups[type];
                // Duplicate ids are ignored, so each piece appears at most once per type; unknown
                // types are ignored too.
                if (!data.usedPieceIds.Contains(id))
                {
                    data.usedPieceIds.Add(id);
                    this.powerups[type] = data;
                }
            }
        }

        public void CheckFreezeForNewPieces(int referenceId, int newId)
        {
            if (this.powerups.ContainsKey(PowerupType.FREEZE))
            {
                // A piece made from a frozen piece is frozen as well: if piece 7 is frozen and
                // piece 12 comes from it, 12 is added to the freeze list.
                if (this.powerups[PowerupType.FREEZE].usedPieceIds.Contains(referenceId))
                {
                    this.AddUsedPieceIdForPowerup(PowerupType.FREEZE, newId);
                }
            }
        }

        public int GetPowerupCount(PowerupType type)
        {
            if (this.powerups.ContainsKey(type))
            {
                return this.powerups[type].count;
            }
            return 0;
        }

        public bool IsPowerupUsedForPieceId(PowerupType type, int id)
        {
            // Outside single mode this reports false whatever the list holds.
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()) && this.powerups.ContainsKey(type))
            {
                return this.powerups[type].usedPieceIds.Contains(id);
            }
            return false;
        }

        public void AddPowerupData(PowerupType type)
        {
            // This type raises the score multiplier by 5 through ScoreManager instead of adding to
            // a count.
            if (type.Equals(PowerupType.MULTIPLAYER_5))
            {
                GameServices.ScoreManager.IncreaseScoreMultiplierToDB(5);
            }
            else if (this.powerups.ContainsKey(type))
            {
                PowerupData data = this.powerups[type];
                data.count++;
                this.powerups[type] = data;
            }
        }

        public void UsePowerup(PowerupType type)
        {
            if (this.powerups.ContainsKey(type))
            {
                PowerupData data = this.powerups[type];
                data.count--;
                // Only hammer and freeze feed the session counters; other known types just lose
                // one from their count.
                if (type.Equals(PowerupType.HAMMER))
                {
                    this.usedHammer++;
                }
                else if (type.Equals(PowerupType.FREEZE))
                {
                    this.usedFreeze++;
                }
                this.powerups[type] = data;
            }
        }

        public void SavePowerupData()
        {
            // Writes in every mode except level mode; the false argument is passed through to
            // DB.SetString.
            if (!GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                string data = JsonConvert.SerializeObject(this.powerups);
                GameServices.DB.SetString("powerup", data, false);
            }
        }

        public void SaveRewardPowerupData()
        {
            if (!GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                string data = JsonConvert.SerializeObject(this.rewardTowerPowerups);
                GameServices.DB.SetString("rewardpowerup", data, false);
            }
        }

        public int GetUsedHammerCount()
        {
            return this.usedHammer;
        }

        public int GetUsedFreezeCount()
        {
            return this.usedFreeze;
        }

        #endregion

        #region UNUSED METHODS

        public void Destroy()
        {
        }

        #endregion
    }
}
