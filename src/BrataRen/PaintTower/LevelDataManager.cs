/*
 * Keeps each level's unlock state and star count in a dictionary keyed by level id. It is stored
 * as JSON under "levels", with the last completed level id under "lastlevelid". Awake loads the
 * stored data or builds a fresh set, and PopulateLevelData and UnlockFirstXLevels change the
 * dictionary. SaveLevelDatas writes it back and publishes LEVEL_STAR, but only while the game is
 * in level mode. PopulateLevelData does not save by itself, so SaveLevelDatas must follow it for
 * the result to persist.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using Newtonsoft.Json;

namespace BrataRen.PaintTower
{
    public class LevelDataManager : IService
    {
        #region MEMBERS

        private Dictionary<int, LevelData> levelDatas;
        private int lastLevelId;

        #endregion

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.LoadLevelDatas();
        }

        public void Start()
        {
        }

        #endregion

        #region INITIALIZERS

        public void LoadLevelDatas()
        {
            // With no stored key a fresh set is built and saved, though the save only writes if
            // the game is in level mode at that moment.
            if (!GameServices.DB.HasKey("levels"))
            {
                this.ResetLevelDatas();
            }
            else
            {
                string dbData = GameServices.DB.GetString("levels", string.Empty);
                this.levelDatas = JsonConvert.DeserializeObject<Dictionary<int, LevelData>>(dbData);
                this.lastLevelId = GameServices.DB.GetInt("lastlevelid", 0);
            }
        }

        private void FillInitialData(out Dictionary<int, LevelData> ld)
        {
            ld = new Dictionary<int, LevelData>();
            // Ids start at 1 and stop before LEVEL_COUNT, so with LEVEL_COUNT 5 this creates
            // levels 1 to 4 with only level 1 unlocked.
            for (int i = 1; i < Constants.Gameplay.LEVEL_COUNT; i++)
            {
                LevelData fresh = new LevelData {levelId = i, isUnlocked = i == 1, starCount = 0};
                ld.Add(fresh.levelId, fresh);
            }

            this.lastLevelId = 0;
        }

        #endregion

        #region LEVEL OPERATIONS

        public void ResetLevelDatas()
        {
            this.FillInitialData(out this.levelDatas);
            this.SaveLevelDatas();
        }

        public void SaveLevelDatas()
        {
            if (GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                string data = JsonConvert.SerializeObject(this.levelDatas);
                GameServices.DB.SetString("levels", data);
                GameServices.DB.SetInt("lastlevelid", this.lastLevelId);
                SimpleBus.PublishGameEvent(GameEvent.LEVEL_STAR, null);
            }
        }

        public Dictionary<int, LevelData> GetLevelDatas()
        {
            return this.levelDatas;
        }

        public void PopulateLevelData()
        {
            // The level just played is read from the shared Entitas game pool and converted to a
            // LevelData record.
            LevelComponent levelComponent = global::Entitas.Pools.sharedInstance.game.level;
            LevelData data = LevelUtil.LevelComponentToLevelData(levelComponent);

            if (this.levelDatas.ContainsKey(data.levelId))
            {
                // Only a better star count replaces the record. Example: level 3 stored with 1
                // star and played with 2 is replaced, level 4 is unlocked if present, and
                // lastLevelId rises to 3 if it was lower. Replaying with 1 star changes nothing.
                if (data.starCount > this.levelDatas[data.levelId].starCount)
                {
                    this.levelDatas[data.levelId] = data;

                    if (this.levelDatas.ContainsKey(data.levelId + 1) && this.levelDatas.ContainsKey(data.levelId + 1))
                    {
                        LevelData tempData = this.levelDatas[data.levelId + 1];
                        tempData.isUnlocked = true;
                        this.levelDatas[tempData.levelId] = tempData;
                    }

                    if (this.lastLevelId < data.levelId)
                    {
                        this.lastLevelId = data.levelId;
                    }
                }
            }
        }

        public void UnlockFirstXLevels(int lastLevelIdToUnlock)
        {
            for (int i = 1; i <= lastLevelIdToUnlock; i++)
            {
                if (this.levelDatas.ContainsKey(i))
                {
                    LevelData temp = this.levelDatas[i];
                    temp.isUnlocked = true;
                    // Each unlocked level gets exactly 1 star, overwriting any higher count
                    // already stored.
                    temp.starCount = 1;
                    this.levelDatas[temp.levelId] = temp;
                }
            }

            // lastLevelId ends one below the argument, so unlocking 5 sets it to 4.
            this.lastLevelId = lastLevelIdToUnlock - 1;
            this.SaveLevelDatas();
        }

        public int GetLastLevelId()
        {
            return this.lastLevelId;
        }

        #endregion

        #region UNUSED METHODS

        public void Destroy()
        {
        }

        #endregion
    }
}
