/*
 * Restores a saved tower after CreateTowerSystem has built and registered the scene objects. Saved
 * tower and score data are loaded only once the tutorial is done. The camera, tower and line then
 * move to their saved positions, and the line flag and tower height are restored. After 0.2
 * seconds each saved piece is respawned as static. Pieces whose collider bottom is within the
 * recorded tower height are marked collided; the others get an InputPiece.
 */
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    public class LoadTowerSystem : IInitializeSystem, ISetPool
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            // 저장된 타워 데이터가 있다면 타워 데이터 불러오기
            if (GameServices.TutorialManager.IsTutorialDone())
            {
                GameServices.TowerDataManager.LoadTowerData();
                GameServices.ScoreManager.LoadScoreData();
            }

            SetupSaveGameData(); // 저장된 데이터를가져와서 블록 레이아웃을 셋업한다.
        }

        private void SetupSaveGameData()
        {
            // The camera takes the saved position, z included, and the tower matches its x and y
            // at z 0. Tiles and the game base follow because they are parented to the tower.
            Camera.main.transform.position = GameServices.TowerDataManager.GetCameraPosition();
            var towerPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0);
            // 타워 포지션 설정
            var towerGo = Main.Instance.GetTowerGameObject();
            towerGo.transform.position = towerPos;

            // 라인 포지션 설정
            var linePos = GameServices.TowerDataManager.GetLinePosition();
            var lineGo = Main.Instance.GetLineGameObject();
            lineGo.transform.position = linePos;
            // 라인 충돌 여부 설정
            lineGo.GetComponent<LineController>()
                .SetCollided(GameServices.TowerDataManager.GetLineCollided());
                
            // 타워 높이 설정
            pool.ReplaceTowerHeight(GameServices.TowerDataManager.GetTowerHeight());

            // 베이스 색상 설정
            var pieceBase = Main.Instance.GetPieceBaseGameObject();
            pieceBase.transform.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(141, 198, 63, 255);
            
            Util.DelayedCall(0.2f, () =>
            {
                // 타워에서 베이스의 y 쪽 길이
                var bounds = Main.Instance
                    .GetPieceBaseGameObject()
                    .GetComponentInChildren<Collider2D>()
                    .bounds;
                var pieceBaseMinYPos = bounds.min.y;

                // 타워 블록들 불러오기
                var pieceDict = GameServices.TowerDataManager.GetPieces();
                var cumPieceId = GameServices.TowerDataManager.GetLastPieceId() - pieceDict.Count;
                // Ids 0 through the last saved id are tried in order, and only ids present in the
                // dictionary spawn: with last id 7 and saved ids 2, 5 and 7, three pieces appear.
                for (var i = 0; i <= GameServices.TowerDataManager.GetLastPieceId(); i++)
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
                        // 불러오기를 감지하기위해 바디타입 스태틱으로 변경
                        spawnedPieceGo.GetComponent<PieceController>().SetBodyType(RigidbodyType2D.Static);
                        var pieceYMinPos = spawnedPieceGo
                            .GetComponent<PieceController>()
                            .GetColliderBoundMinYPos() + 1.0f;

                        // Example: a base bottom of 5 and a tower height of 8 give a threshold of
                        // -3. A piece bottom at -3.5 plus 1 gives -2.5 and counts as placed; a
                        // bottom at -4.5 gives -3.5 and stays uncollided.
                        if (pieceYMinPos >=
                            pieceBaseMinYPos - GameServices.TowerDataManager.GetTowerHeight())
                        {
                            // 로드하는 부분들은 이미 보드에 놓여있는 상태이므로 충돌한 상태로 둠
                            spawnedPieceGo.GetComponent<PieceController>().SetCollided(true);
                        }
                        else
                        {
                            // 보드에 놓여있지 않은 상태는 충돌하지 않았다는 상태로함
                            spawnedPieceGo.GetComponent<PieceController>().SetCollided(false);
                            // 충돌하지 않았으므로 마지막 조각의 조각 값으로 세팅
                            pieceEntity.AddInputPiece(pieceData.childPositions, true, false);
                        }
                    }
                }
            });
        }
    }
}
