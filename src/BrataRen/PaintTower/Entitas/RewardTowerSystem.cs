/*
 * Rebuilds the tower from reward data when the Reward flag is added. Execute destroys each current
 * Piece entity and clears the flag immediately. After 0.2 seconds it moves the camera, tower and
 * line to the reward positions and respawns the saved pieces as collided. Only the piece whose id
 * equals the saved last id updates the tower height, in both the pool and TowerDataManager, and
 * has its InputPiece replaced.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    /// <summary>
    /// 하트 보상을 받을 준비가 됐을때 타워 보상 시스템
    /// 블록을 삭제한 다음, 보상 타워 데이터에 저장되있는 블록들을 생성함
    /// </summary>
    public class RewardTowerSystem : IReactiveSystem, ISetPool, IReactiveExecuteSystem
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        /// <summary>
        /// Clearing isReward in Execute removes the flag, so the flag must be added again to fire
        /// this system.
        /// </summary>
        public TriggerOnEvent trigger => GameMatcher.Reward.OnEntityAdded();

        public void Execute(List<Entity> entities)
        {
            SetupRewardSaveGameData();
            // 사용된 Reward 플래그 제거
            pool.isReward = false;
        }

        private void SetupRewardSaveGameData()
        {
            // 타워의 부분들을 제거한다.
            var pieceEntities = pool.GetGroup(GameMatcher.Piece).GetEntities();
            for (var i = 0; i < pieceEntities.Length; i++)
            {
                // Destroying a piece entity removes its View, which hands the object to
                // RemoveViewSystem for pooling or destruction, after an async destroy helper if it
                // has one.
                pool.DestroyEntity(pieceEntities[i]);
            }
            Util.DelayedCall(0.2f, () =>
            {
                var rewardTowerData =
                    GameServices.TowerDataManager.GetRewardTowerData(); // 보상을 적용할 타워 데이터를 가져온다.

                // Unlike LoadTowerSystem, only the saved y is restored; x is set to 0 and z to
                // -10.
                Camera.main.transform.position =
                    new Vector3(0, rewardTowerData.cameraPositionY, -10); // 카메라 포지션 설정

                // 타워 포지션 설정
                var towerGo = Main.Instance.GetTowerGameObject();
                towerGo.transform.position = new Vector3(Camera.main.transform.position.x,
                    Camera.main.transform.position.y, 0);

                // 라인 포지션 설정
                var bottomXBoundary = Util.GetBottomXBoundaryOfMainCamera();
                var linePosition = new Vector3(12.5f + bottomXBoundary, rewardTowerData.linePositionY, 0);
                Main.Instance.GetLineGameObject().transform.position = linePosition;

                // 라인 충돌 여부 설정
                Main.Instance.GetLineGameObject()
                    .GetComponent<LineController>()
                    .SetCollided(rewardTowerData.lineCollided);

                var pieceDict = rewardTowerData.pieces;
                // Ids from pieceId - count up to pieceId inclusive are tried. With pieceId 10 and
                // 4 entries, ids 6 to 10 are checked and only those in the dictionary spawn.
                var cumPieceId = GameServices.TowerDataManager.GetRewardTowerData().pieceId - pieceDict.Count;
                // ReSharper disable once ForCanBeConvertedToForeach
                for (var i = cumPieceId; i <= rewardTowerData.pieceId; i++)
                {
                    if (pieceDict.ContainsKey(i))
                    {
                        // Piece Data 삽입
                        var pieceData = pieceDict[i];
                        var pieceEntity = PieceUtil.SpawnPiece(
                            pieceData.pieceId,
                            pieceData.piecePosition,
                            pieceData.pieceRotatitonZ,
                            pieceData.childPositions,
                            pieceData.colorIndex,
                            true
                        );
                        var spawnedPieceGo = pieceEntity.view.gameObject;
                        // 충돌 후 보드에 놓이도록 설정
                        spawnedPieceGo.GetComponent<PieceController>().SetCollided(true);
                        if (i == rewardTowerData.pieceId)
                        {
                            // 타워 갱신에 필요한 값들
                            var pieceYMinPos = spawnedPieceGo
                                .GetComponent<PieceController>()
                                .GetColliderBoundMinYPos();
                            var pieceBaseMinYPos = Main.Instance.GetPieceBaseGameObject()
                                .GetComponentInChildren<Collider2D>()
                                .bounds
                                .min.y;
                            // Example: a base bottom at 5 and a piece bottom at -3 give a height
                            // of 8. If the last id is not in the dictionary, the height is left
                            // unchanged.
                            var towerHeight = pieceBaseMinYPos - pieceYMinPos;
                            // 타워 높이 값 갱신
                            pool.ReplaceTowerHeight(towerHeight);
                            GameServices.TowerDataManager.SetTowerHeight(towerHeight);
                            // 마지막 보드의 육안에 들어오는 위치 카운트 갱신
                            pieceEntity.ReplaceInputPiece(pieceData.childPositions, true, true);
                        }
                    }
                }
            });
        }
    }
}
