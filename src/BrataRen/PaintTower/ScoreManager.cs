/*
 * Keeps score, high score, piece count and score multiplier in two layers. Private fields mirror
 * stored values, and public properties are what listeners read, raising change events when set. DB
 * methods change the fields and persist them in the allowed modes. A matching Set...Action then
 * copies a field to its property and raises its event, so a DB change stays invisible until that
 * action runs. The high score is kept at least as large as the score on both layers.
 */
using System;

namespace BrataRen.PaintTower
{
    using BrataRen.Framework.Services;
    using BrataRen.PaintTower.Bus;

    using UnityEngine;

    /// <summary>
    /// 	Handles all score operations.
    /// </summary>
    public class ScoreManager : IService
    {
        #region MEMBERS

        /// <summary>
        /// Score waiting to be published; SetScoreToDB updates it in every mode, so outside single
        /// mode it can hold a value that is never stored.
        /// </summary>
        private int scoreDB;
        public int Score { get; private set; }

        public event Action<int> OnScoreChanged;

        private int highScoreDB;

        public int Highscore { get; private set; }

        public event Action<int> OnHighScoreChanged;

        private int pieceCountDB;

        public int PieceCount { get; private set; }
        public event Action<int> OnPieceCountChanged;

        private int scoreMultiplierDB;
        public int ScoreMultiplier { get; private set; }
        public event Action<int> OnScoreMultiplierChanged;

        #endregion MEMBERS

        #region FRAMEWORK METHODS

        public void Awake()
        {
            this.LoadScoreData();
        }

        #endregion FRAMEWORK METHODS

        #region INITIALIZER

        public void LoadScoreData()
        {
            this.scoreDB = GameServices.DB.GetInt("score", 0);
            this.highScoreDB = GameServices.DB.GetInt("highscore", 0);
            // Defaults when nothing is stored: score 0, high score 0, 5 pieces and multiplier 1.
            this.pieceCountDB = GameServices.DB.GetInt("piececount", 5);
            this.scoreMultiplierDB = GameServices.DB.GetInt("scoreMultiplier", 1);

            // Publishing the score first can raise a high-score event carrying the score, but the
            // next line then sets the high score to the stored value.
            this.SetScoreAction();
            this.SetHighScoreAction(this.highScoreDB);
            this.SetPieceCountAction();
            this.SetScoreMultiplierAction();
        }

        public void ResetScoreData()
        {
            this.scoreDB = 0;
            // Unity's integer Random.Range excludes the upper bound, giving 1 to PIECE_COUNT_LIMIT
            // - 1; nothing here is written to storage.
            this.pieceCountDB = UnityEngine.Random.Range(1, Constants.Gameplay.PIECE_COUNT_LIMIT);
            this.scoreMultiplierDB = 1;

            this.SetScoreAction();
            this.SetHighScoreAction(this.highScoreDB);
            this.SetPieceCountAction();
            this.SetScoreMultiplierAction();
        }

        #endregion INITIALIZER

        #region SETTER

        public void SetScoreAction()
        {
            this.Score = this.scoreDB;
            if (this.OnScoreChanged != null)
            {
                this.OnScoreChanged(this.Score);
            }

            // The published high score only rises here and never falls.
            this.ControlHighScoreAction();
        }

        private void ControlHighScoreAction()
        {
            if (this.Score > this.Highscore)
            {
                this.SetHighScoreAction(this.Score);
            }
        }

        private void SetHighScoreAction(int value)
        {
            this.Highscore = value;
            if (this.OnHighScoreChanged != null)
            {
                this.OnHighScoreChanged(this.Highscore);
            }
        }

        public void SetPieceCountAction()
        {
            this.PieceCount = this.pieceCountDB;
            if (this.OnPieceCountChanged != null)
            {
                this.OnPieceCountChanged(this.PieceCount);
            }
        }

        public void SetScoreMultiplierAction()
        {
            this.ScoreMultiplier = this.scoreMultiplierDB;
            if (this.OnScoreMultiplierChanged != null)
            {
                this.OnScoreMultiplierChanged(this.ScoreMultiplier);
            }
        }

        #endregion

        #region DB OPERATIONS

        public void AddScoreToDB(int value, bool isReward = false)
        {
            if (!isReward)
            {
                // Normal points are multiplied, so 10 points at multiplier 3 add 30; reward points
                // are added as given.
                this.SetScoreToDB(this.scoreDB + (value * this.scoreMultiplierDB));
            }
            else
            {
                this.SetScoreToDB(this.scoreDB + value);
            }
        }

        private void SetScoreToDB(int value)
        {
            this.scoreDB = value;

            // Only single mode persists the score and updates the stored high score.
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("score", value);
                this.ControlHighScoreDB(value);
            }
        }

        private void SetHighScoreDB(int value)
        {
            this.highScoreDB = value;
            GameServices.DB.SetInt("highscore", value);
        }

        private void ControlHighScoreDB(int score)
        {
            if (score > this.highScoreDB)
            {
                this.SetHighScoreDB(score);
            }
        }

        public void SetPieceCountToDB(int value)
        {
            this.pieceCountDB = value;
            if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("piececount", value);
            }
        }

        public void IncreaseScoreMultiplierToDB(int multiplier = 1)
        {
            // The property is updated but OnScoreMultiplierChanged is not raised; listeners learn
            // the new value only after SetScoreMultiplierAction.
            this.scoreMultiplierDB += multiplier;
            this.ScoreMultiplier = this.scoreMultiplierDB;
            if (!GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("scoreMultiplier", this.scoreMultiplierDB);
            }
        }

        private void SetScoreMultiplier(int value)
        {
            this.scoreMultiplierDB = value;

            if (!GameMode.LEVEL.Equals(Main.Instance.GetGameMode()))
            {
                GameServices.DB.SetInt("scoreMultiplier", this.scoreMultiplierDB);
            }
        }

        #endregion

        #region RESET

        public void ResetScoreDBAndAction()
        {
            this.SetScoreToDB(0);
            this.SetScoreAction();
        }

        public void ResetPieceCountDBAndAction()
        {
            // Integer Random.Range excludes 9, so the count is 1 to 8.
            int randomCount = UnityEngine.Random.Range(1, 9);
            this.SetPieceCountToDB(randomCount);
            this.SetPieceCountAction();
        }

        public void ResetScoreMultiplierDBAndAction()
        {
            this.SetScoreMultiplier(1);
            this.SetScoreMultiplierAction();
        }

        /// <summary>
        /// Same as ResetPieceCountDBAndAction without publishing; PieceCount keeps its old value
        /// until SetPieceCountAction runs.
        /// </summary>
        public void ResetPieceCountDB()
        {
            int randomCount = UnityEngine.Random.Range(1, 9);
            this.SetPieceCountToDB(randomCount);
        }

        public void ResetScoreMultiplierDB()
        {
            this.SetScoreMultiplier(1);
        }

        #endregion

        #region UNUSED METHODS

        public void Destroy()
        {

        }

        public void Start()
        {
        }

        #endregion
    }
}
