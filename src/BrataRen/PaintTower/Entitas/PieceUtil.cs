/*
 * Builds tower pieces. SpawnPiece creates the piece view and one tile view per offset, then stores
 * the piece data on the entity. PieceComponentToPieceData copies that data into the stored form.
 */
using Entitas;
using BrataRen.Common.Loading;
using UnityEngine;
using BrataRen.PaintTower.Bus;
using BrataRen.Localization;
using TMPro;

namespace BrataRen.PaintTower.Entitas {

    public static class PieceUtil {

        public static PieceData PieceComponentToPieceData(PieceComponent pieceComponent) {
            PieceData pieceData = new PieceData();
            pieceData.pieceId = pieceComponent.pieceId;
            pieceData.piecePosition = pieceComponent.piecePosition;
            pieceData.pieceRotatitonZ = pieceComponent.pieceRotatitonZ;
            // Assigns the same array, so the data and the component share one childPositions
            // instance.
            pieceData.childPositions = pieceComponent.childPositions;
            pieceData.colorIndex = pieceComponent.colorIndex;
            return pieceData;
        }

        public static Entity SpawnPiece(int pieceId, Vector3 piecePos, float pieceRotZ, IntVector2[] childPositions, int colorIndex, bool isTilesCollided = false) {
            GameObject pieceParent = Main.Instance.GetTowerPiecesGameObject();
            // The parent view gets alpha-zero white; its tiles get the palette colour.
            Entity piece = Pools.sharedInstance.game.CreateView(AssetLoadingType.IMMEDIATE, "PieceRB2D", true, piecePos, pieceRotZ, pieceParent.transform, true, new Color(1f,1f,1f,0f));
            GameObject boundsContainer = piece.view.gameObject;
            foreach (IntVector2 pos in childPositions) {
                // Each tile sits at its offset under the piece, which lets the hammer powerup
                // match a tile's local position against childPositions.
                Entity tile = Pools.sharedInstance.game.CreateView(AssetLoadingType.IMMEDIATE, "Tile", true, new Vector3(pos.x, pos.y), 0, boundsContainer.transform, false, PieceColorUtil.GetPieceColor(colorIndex));
                GameObject go = tile.view.gameObject;
                go.GetComponent<TileController>().SetCollided(isTilesCollided);
            }
            // Piece data is set last, after all tile views exist.
            piece.ReplacePiece(pieceId, piecePos, pieceRotZ, childPositions, colorIndex);
            return piece;
        }
    }
}
