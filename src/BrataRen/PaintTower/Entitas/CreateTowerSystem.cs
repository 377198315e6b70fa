/*
 * Builds the board scene once at start-up. Initialize sets the board flag, then either starts the
 * tutorial or resets tower and score data. It then creates, in order: the tower frame, the game
 * base, an optional EmptyLine, the Line, input and shadow grids parented to the tower, the
 * tower-pieces holder and the piece base. The tower, line and tower-pieces objects are registered
 * with Main.Instance, where LoadTowerSystem and RewardTowerSystem look them up, so this system
 * must initialize before LoadTowerSystem.
 */
using System.Collections.Generic;
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas
{
    public class CreateTowerSystem : IInitializeSystem, ISetPool
    {
        private Pool pool;
        public void SetPool(Pool pool)
        {
            this.pool = pool;
        }

        public void Initialize()
        {
            pool.isBoard = true;
            // A tutorial game starts with a piece count of 5, written both to the pool and through
            // ScoreManager. Otherwise tower and score data are reset before LoadTowerSystem loads
            // them.
            if (!GameServices.TutorialManager.IsTutorialDone())
            {
                pool.SetTutorial(GameServices.TutorialManager.GetTutorialEventName());
                pool.ReplacePieceCount(5);
                GameServices.ScoreManager.SetPieceCountToDB(5);
                GameServices.ScoreManager.SetPieceCountAction();
            }
            else
            {
                GameServices.TowerDataManager.ResetTowerData();
                GameServices.ScoreManager.ResetScoreData();
            }
            SetGridPositions();
        }

        // 로컬 인스턴스 뷰에 Transform을 상속한 그리드 생성 후 블록 삽입
        private void SetGridPositions()
        {
            // The camera goes back to the origin before any position is computed, because the grid
            // helpers and gameBasePosition add Camera.main's y.
            Camera.main.transform.position = new Vector3(0, 0, -10);

            // 타워 프레임 생성 | 블록들과 base 블록이 붙을 주체
            var towerEntity = pool.CreateView(
                AssetLoadingType.IMMEDIATE,
                "Tower",
                true,
                Vector3.zero,
                0,
                null,
                false,
                Color.white
            );
            towerEntity.IsMovable(true);
            towerEntity.view.gameObject.SetActive(true);
            Main.Instance.SetTowerGameObject(towerEntity.view.gameObject);
            var towerGo = Main.Instance.GetTowerGameObject();
            
            var gameBasePosition = new Vector3(0, Constants.Gameplay.GAME_BASE_Y + Camera.main.transform.position.y, 0);
            // 타워 뷰 초기화
            var towerViewEntity = pool.CreateView(
                AssetLoadingType.IMMEDIATE,
                "GameBase",
                true,
                gameBasePosition,
                90,
                towerGo.transform,
                true,
                Color.white
            );
            // Re-parenting with worldPositionStays false keeps the object's current local values
            // as its offset from the tower, so it follows the tower when LoadTowerSystem or
            // RewardTowerSystem moves it.
            towerViewEntity.view.gameObject.transform.SetParent(towerGo.transform, false);
            towerViewEntity.view.gameObject.GetComponent<SpriteRenderer>().size =
                new Vector2(3, 22);
            // If Iphone X, adjust width
            if (IPhoneXUtil.IsIphoneX())
            {
                towerViewEntity.view.gameObject.GetComponent<SpriteRenderer>().size =
                new Vector2(4.5f, 22);
            }
            
            var bottomXBoundary = Util.GetBottomXBoundaryOfMainCamera();
            var positionY = Constants.Gameplay.LINE_Y;
            var linePosition = new Vector3(12.5f + bottomXBoundary, positionY, 0);
            // 레벨이 있다면 별 상수에 따라 라인 위치 설정
            if (pool.hasLevel)
            {
                // A star constant s leaves s - 1 here. An EmptyLine is created at the unshifted
                // LINE_Y only when s - 1 is above zero. positionY then drops by LINE_SPACING × (s
                // - 1) as is; for example, s = 3 puts the Line at LINE_Y - 2 × LINE_SPACING.
                var starConstant = LevelUtil.GetLevelStarConstant(pool.level.levelId) -1;
                if (starConstant > 0)
                {
                    // 보상 존 생성
                    var emptyLineView = pool.CreateView(
                    AssetLoadingType.IMMEDIATE,
                    "EmptyLine",
                    true,
                    linePosition,
                    0,
                    null,
                    false,
                    Color.white
                    );
                    emptyLineView.view.gameObject.GetComponent<EmptyLineController>().SetCollided(false);
                }
                positionY -= Constants.Gameplay.LINE_SPACING * starConstant;
            }
            // Rebuilt because positionY may have changed after the first linePosition was used for
            // the EmptyLine.
            linePosition = new Vector3(12.5f + bottomXBoundary, positionY, 0);

            var lineView = pool.CreateView(
                AssetLoadingType.IMMEDIATE,
                "Line",
                true,
                linePosition,
                0,
                null,
                false,
                Color.white
            );
            lineView.view.gameObject.GetComponent<LineController>().SetCollided(false);
            lineView.view.gameObject.GetComponent<LineController>().SetLineSprite();
            // Kept so the load and reward systems can move the line and restore its collided flag.
            Main.Instance.SetLineGameObject(lineView.view.gameObject);

            // 블록 입력 그리드 생성
            var inputTileColor = ThemeUtil.GetLoadedThemeData().boardTiles;
            // Creates 15 InputTile views in the loaded theme's tile colour; their BoardTile index
            // is what ChangeThemeSystem matches when recolouring.
            for (var x = 0; x < BoardUtil.INPUT_GRID_WIDTH; x++)
            {
                for (var y = 0; y < BoardUtil.INPUT_GRID_HEIGHT; y++)
                {
                    var position = new IntVector2(x, y);
                    var gridEntity = pool.CreateView(
                        AssetLoadingType.IMMEDIATE,
                        "InputTile",
                        true,
                        BoardUtil.GetWorldPositionOfGridIndex(position),
                        0,
                        towerGo.transform,
                        true,
                        inputTileColor
                    );
                    gridEntity.ReplaceBoardTile(position);
                    gridEntity.view.gameObject.transform.SetParent(towerGo.transform, false);
                }
            }

            // 그림자 그리드 생성
            for (var x = 0; x < BoardUtil.SHADOW_GRID_WIDTH; x++)
            {
                // Creates 15 ShadowInputTile views, whose ShadowTile index ShadowTileSystem
                // compares with the InputPosition list.
                for (var y = 0; y < BoardUtil.SHADOW_GRID_HEIGHT; y++)
                {
                    var position = new IntVector2(x, y);
                    var gridEntity = pool.CreateView(
                        AssetLoadingType.IMMEDIATE,
                        "ShadowInputTile",
                        true,
                        BoardUtil.GetWorldPositionOfShadowGridIndex(position),
                        0,
                        towerGo.transform,
                        true,
                        Color.white
                    );
                    gridEntity.ReplaceShadowTile(position);
                    gridEntity.view.gameObject.transform.SetParent(towerGo.transform, false);
                }
            }

            // 타워 높이 초기화
            pool.ReplaceTowerHeight(0);

            // 인풋 좌표 리스트 초기화
            pool.ReplaceInputPosition(new List<IntVector2>());

            // 타워 배치 위치 초기화
            var towerPieceView = pool.CreateView(
                        AssetLoadingType.IMMEDIATE,
                        "TowerPieces",
                        true,
                        Vector3.zero,
                        0,
                        null,
                        false,
                        Color.white
                    );
            towerPieceView.view.gameObject.SetActive(true);
            Main.Instance.SetTowerPiecesGameObject(towerPieceView.view.gameObject);

            var pieceBaseGO = Main.Instance.GetPieceBaseGameObject();
            var pieceBasePosition = new Vector3(0, Constants.Gameplay.BASE_Y, 0);

            // The piece base sits at BASE_Y, or at y = 10 on iPhone X. Its Collider2D, found
            // through GetComponentInChildren, is the height reference for the load and reward
            // systems.
            if (IPhoneXUtil.IsIphoneX())
            {
                pieceBasePosition = new Vector3(0, 10, 0);
            }

            var PieceBaseColor = new Color32(168, 164, 140, 255);
            var pieceBaseView = pool.CreateView(
                        AssetLoadingType.IMMEDIATE,
                        "Base",
                        true,
                        pieceBasePosition,
                        0,
                        pieceBaseGO.transform,
                        true,
                        PieceBaseColor
                    );
        }
    }
}
