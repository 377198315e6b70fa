/*
 * Holds two tower states in memory, the live tower and a reward snapshot, and stores each as JSON
 * under its own database key. Awake loads both, falling back to an empty tower when a key is
 * absent. Gameplay then edits the live tower through the piece and value setters, and nothing
 * reaches storage until a save method is called. A passed line copies the live tower into the
 * snapshot, and a second chance copies it back.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.PaintTower
{
    using BrataRen.Framework.Services;
    using BrataRen.PaintTower.Entitas;

    using Newtonsoft.Json;

    using UnityEngine;

    /// <summary>
    ///     Keeps the running tower and the reward tower snapshot taken when a line is passed.
    /// </summary>
    public class TowerDataManager : IService
    {
        #region MEMBERS

        private TowerData towerData;
        private TowerData rewardTowerData;

        /// <summary>
        /// The nested converter writes Vector3 values as three-number arrays [x, y, z] and reads
        /// them back from the same form.
        /// </summary>
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            Converters = { new Vector3Converter() }
        };

        #endregion

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.LoadTowerData();
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

        #endregion

        #region TOWER DATA OPERATIONS

        public void LoadTowerData()
        {
            this.towerData = this.LoadData(Constants.DBKeys.TOWER);
            this.rewardTowerData = this.LoadData(Constants.DBKeys.REWARD_TOWER);
        }

        private TowerData LoadData(string key)
        {
            if (!GameServices.DB.HasKey(key))
            {
                return NewTowerData();
            }
            // Once the key exists, its string is deserialized as is; the empty-tower fallback only
            // covers a missing key.
            return JsonConvert.DeserializeObject<TowerData>(GameServices.DB.GetString(key, string.Empty), settings);
        }

        private static TowerData NewTowerData()
        {
            // pieceId starts at -1, so the first SetNextPieceId makes it 0; the line starts at the
            // gameplay constant height.
            return new TowerData
                       {
                           pieces = new Dictionary<int, PieceData>(),
                           linePositionY = Constants.Gameplay.LINE_Y,
                           pieceId = -1
                       };
        }

        private static TowerData Copy(TowerData data)
        {
            // Replaces the pieces dictionary of the given value with a new dictionary holding the
            // same entries, then returns that value.
            data.pieces = new Dictionary<int, PieceData>(data.pieces);
            return data;
        }

        public void SaveTowerData()
        {
            GameServices.DB.SetString(Constants.DBKeys.TOWER, JsonConvert.SerializeObject(this.towerData, settings));
        }

        public void SaveRewardTowerData()
        {
            GameServices.DB.SetString(Constants.DBKeys.REWARD_TOWER, JsonConvert.SerializeObject(this.rewardTowerData, settings));
        }

        /// <summary>
        /// Memory only; the saved tower stays until the next save.
        /// </summary>
        public void ResetTowerData()
        {
            this.towerData = NewTowerData();
        }

        public void ResetTowerAndRewardData()
        {
            this.towerData = NewTowerData();
            this.rewardTowerData = NewTowerData();
            // Unlike ResetTowerData, this writes both empty towers to storage at once.
            this.SaveTowerData();
            this.SaveRewardTowerData();
        }

        public bool HasUnfinishedGame()
        {
            // GAME_ENDED defaults to true, so with no saved flag there is no unfinished game; it
            // takes both a false flag and at least one piece.
            return !GameServices.DB.GetBool(Constants.DBKeys.GAME_ENDED, true) && this.towerData.pieces.Count > 0;
        }

        public void SetGameEnded(bool isEnded)
        {
            GameServices.DB.SetBool(Constants.DBKeys.GAME_ENDED, isEnded);
        }

        public TowerData GetRewardTowerData()
        {
            return this.rewardTowerData;
        }

        /// <summary>
        /// Snapshot of the tower as it stands when a line is passed, for the second chance.
        /// </summary>
        public void OnLineAnimationCompleted()
        {
            this.rewardTowerData = Copy(this.towerData);
        }

        /// <summary>
        /// The second chance goes on from the snapshot, so pieces placed after it leave the data.
        /// </summary>
        public void RestoreRewardTowerData()
        {
            this.towerData = Copy(this.rewardTowerData);
        }

        #endregion

        #region PIECE OPERATIONS

        public Dictionary<int, PieceData> GetPieces()
        {
            return this.towerData.pieces;
        }

        public void AddPieceToData(PieceComponent piece)
        {
            this.PopulatePieceData(piece);
        }

        public void RemovePieceFromData(PieceComponent piece)
        {
            // Removing an id that is not in the tower leaves the tower unchanged.
            this.towerData.pieces.Remove(piece.pieceId);
        }

        public void PopulatePieceData(PieceComponent piece)
        {
            // Indexer assignment inserts a new piece or overwrites the entry with the same
            // pieceId.
            this.towerData.pieces[piece.pieceId] = PieceUtil.PieceComponentToPieceData(piece);
        }

        public int GetLastPieceId()
        {
            return this.towerData.pieceId;
        }

        public void SetNextPieceId()
        {
            this.towerData.pieceId++;
        }

        public int GetPieceColorIndex()
        {
            return this.towerData.colorIndex;
        }

        public void UpdatePieceColorData()
        {
            // The index wraps at the colour count: with four colours, 3 advances to 0.
            this.towerData.colorIndex = (this.towerData.colorIndex + 1) % PieceColorUtil.GetColorCount();
        }

        #endregion

        #region TOWER VALUES

        public float GetTowerHeight()
        {
            return this.towerData.towerHeight;
        }

        public void SetTowerHeight(float height)
        {
            this.towerData.towerHeight = height;
        }

        public Vector3 GetCameraPosition()
        {
            // Only the y coordinate is stored; here x is always 0 and z always -10.
            return new Vector3(0, this.towerData.cameraPositionY, -10);
        }

        public void SetCameraPosition(Vector3 position)
        {
            this.towerData.cameraPositionY = position.y;
        }

        public Vector3 GetLinePosition()
        {
            // Only y is stored; x is recomputed on every call from the main camera's bottom
            // boundary plus 12.5.
            return new Vector3(12.5f + Util.GetBottomXBoundaryOfMainCamera(), this.towerData.linePositionY, 0);
        }

        public void SetLinePosition(float y)
        {
            this.towerData.linePositionY = y;
        }

        public bool GetLineCollided()
        {
            return this.towerData.lineCollided;
        }

        public void SetLineCollided(bool collided)
        {
            this.towerData.lineCollided = collided;
        }

        #endregion

        private class Vector3Converter : JsonConverter<Vector3>
        {
            public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, new[] { value.x, value.y, value.z });
            }

            public override Vector3 ReadJson(JsonReader reader, Type objectType, Vector3 existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Reading expects an array of at least three numbers, in x, y, z order.
                float[] v = serializer.Deserialize<float[]>(reader);
                return new Vector3(v[0], v[1], v[2]);
            }
        }
    }
}
