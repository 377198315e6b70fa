/*
 * Maps between integer cell indices and world positions for two grids: a 5×3 input grid of 2-unit
 * cells and a 5×3 shadow grid of 1-unit cells. Both grids are centred on x = 0 and offset
 * vertically from the main camera's current y. The forward methods return cell centres, and the
 * inverse methods truncate back to indices.
 */
namespace BrataRen.PaintTower.Entitas
{
    using BrataRen.Framework.CameraScaler;
    using UnityEngine;
    public static class BoardUtil
    {
        public const int INPUT_GRID_WIDTH = 5;
        public const int INPUT_GRID_HEIGHT = 3;
        public const float GRID_CELL_SIZE = 2.0f;

        public const int SHADOW_GRID_WIDTH = 5;
        public const int SHADOW_GRID_HEIGHT = 3;
        public const float SHADOW_GRID_CELL_SIZE = 1.0f;

        #region Input Grid
        public static Vector3 GetWorldPositionOfGridIndex(IntVector2 position)
        {
            // Column 0 gives 0 + 1 - 5 = -4 and column 4 gives 8 + 1 - 5 = 4, so the five centres
            // run from -4 to 4 in steps of 2.
            var xPos = (GRID_CELL_SIZE * position.x) + 1.0f - (GetBoardWidth() * 0.5f);
            // With the camera at y = 0, rows 0, 1 and 2 land at -12, -10 and -8.
            var yPos = (GRID_CELL_SIZE * position.y) + 1.0f - (GetBoardHeight() * 0.5f) - 10 + Camera.main.transform.position.y;
            return new Vector3(xPos, yPos, 0);
        }

        public static IntVector2 GetGridIndexOfWorldPosition(Vector3 position)
        {
            var xPos = (position.x + (GetBoardWidth() * 0.5f)) / GRID_CELL_SIZE;
            var yPos = (position.y + (GetBoardHeight() * 0.5f) + 10 - Camera.main.transform.position.y) / GRID_CELL_SIZE;
            // The int cast truncates toward zero and nothing is clamped: x = 4 gives (4 + 5) / 2 =
            // 4.5, which becomes 4. Points outside the board yield indices beyond 0–4 or 0–2,
            // except that up to one cell left of or below the board still gives 0.
            return new IntVector2((int)xPos, (int)yPos);
        }

        public static float GetBoardWidth()
        {
            return BoardUtil.INPUT_GRID_WIDTH * GRID_CELL_SIZE;
        }

        public static float GetBoardHeight()
        {
            return BoardUtil.INPUT_GRID_HEIGHT * GRID_CELL_SIZE;
        }
        #endregion

        #region Shadow Grid
        public static Vector3 GetWorldPositionOfShadowGridIndex(IntVector2 position)
        {
            var xPos = (SHADOW_GRID_CELL_SIZE * position.x) + 0.5f - (GetShadowBoardWidth() * 0.5f);
            // With the camera at y = 0, shadow row 0 centres at 0.5 - 1.5 - 3.4 = -4.4, and column
            // 0 centres at 0.5 - 2.5 = -2.
            var yPos = (SHADOW_GRID_CELL_SIZE * position.y) + 0.5f - (GetShadowBoardHeight() * 0.5f) - 3.4f + Camera.main.transform.position.y;
            return new Vector3(xPos, yPos, 0);
        }

        public static IntVector2 GetShadowGridIndexOfWorldPosition(Vector3 position)
        {
            // Same inverse mapping as the input grid, from the cell's bottom-left edge, with 1-unit
            // cells and the shadow offsets.
            var xPos = (position.x + (GetShadowBoardWidth() * 0.5f)) / SHADOW_GRID_CELL_SIZE;
            var yPos = (position.y + (GetShadowBoardHeight() * 0.5f) + 3.4f - Camera.main.transform.position.y) / SHADOW_GRID_CELL_SIZE;
            return new IntVector2((int)xPos, (int)yPos);
        }

        public static float GetShadowBoardWidth()
        {
            return BoardUtil.SHADOW_GRID_WIDTH * SHADOW_GRID_CELL_SIZE;
        }

        public static float GetShadowBoardHeight()
        {
            return BoardUtil.SHADOW_GRID_HEIGHT * SHADOW_GRID_CELL_SIZE;
        }
        #endregion
    }
}
