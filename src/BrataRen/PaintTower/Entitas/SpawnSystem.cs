/*
 * Each frame turns every uninstantiated input piece into a real dynamic tower piece. The spawned
 * entity takes over the InputPiece component, marked instantiated and not placed, and the template
 * entity is destroyed; AnimationSystem handles it once it is placed. Afterwards the next piece
 * count is rolled, the board colour and colour data are updated, and score and piece count are
 * saved.
 */
using Entitas;
using BrataRen.Common.Loading;
using BrataRen.PaintTower.Loading;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas {
    public class SpawnSystem : IExecuteSystem, ISetPool, IInitializeSystem {

        private Pool pool;
        private Group inputGroup;

        /// <summary>
        /// Requires SetPool to have run first.
        /// </summary>
        public void Initialize() {
            inputGroup = pool.GetGroup(GameMatcher.InputPiece);
        }

        public void Execute() {
            foreach (Entity e in inputGroup.GetEntities()) {
                if(e != null && !e.inputPiece.isInstantiated) {
                    GameServices.TowerDataManager.SetNextPieceId();
                    // Piece spawn position is hardcoded to (0,0) to simulate a pivot in the center of the piece view
                    Entity entity = PieceUtil.SpawnPiece(GameServices.TowerDataManager.GetLastPieceId(), BoardUtil.GetWorldPositionOfShadowGridIndex(new IntVector2(0,0)), 0, e.inputPiece.piecePositions, GameServices.TowerDataManager.GetPieceColorIndex());
                    GameObject go = entity.view.gameObject;
                    go.GetComponent<PieceController>().SetBodyType(RigidbodyType2D.Dynamic);
                    // Moving InputPiece to the new entity with isInstantiated true keeps this loop
                    // from spawning it again next frame.
                    entity.ReplaceInputPiece(e.inputPiece.piecePositions, true, false);
                    pool.DestroyEntity(e);
                    GameServices.AnimationManager.SetAnimationRunningState(true);
                    // Integer Random.Range excludes the upper bound, so the count is 1 to
                    // PIECE_COUNT_LIMIT − 1.
                    int nextPieceCount = Random.Range(1, Constants.Gameplay.PIECE_COUNT_LIMIT);
                    pool.ReplacePieceCount(nextPieceCount);
                    // The board colour uses the index read before UpdatePieceColorData runs on the
                    // next line.
                    pool.ReplaceBoardPieceColor(new HSBColor(PieceColorUtil.GetPieceColor(GameServices.TowerDataManager.GetPieceColorIndex())));
                    GameServices.TowerDataManager.UpdatePieceColorData();
                    GameServices.TowerDataManager.AddPieceToData(entity.piece);
                    if(GameMode.SINGLE.Equals(Main.Instance.GetGameMode())) { 
                        GameServices.ScoreManager.AddScoreToDB(Constants.Score.PIECE_SCORE, false);
                    }
                    GameServices.ScoreManager.SetPieceCountToDB(pool.pieceCount.count);
                    GameServices.ScoreManager.SetPieceCountAction();
                }
            }
        }

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
