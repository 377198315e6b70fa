/*
 * Applies an activated powerup when its Powerup component is added, spending a charge only if one
 * remains. HAMMER removes the struck tile and splits the rest of its piece into connected groups
 * by label propagation. It spawns one new piece per group with the old piece's position, rotation,
 * colour and body type, then drops the old piece from tower data and destroys it. FREEZE makes
 * every viewed piece static and recolours it with the frozen colour. In both cases the powerup
 * entity is then destroyed and POWERUP_UPDATED is published.
 */
using Entitas;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Loading;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.PaintTower.Entitas {
    public class PowerupSystem : IReactiveSystem, ISetPool{

        private Pool pool;

        public TriggerOnEvent trigger {
            get { return GameMatcher.Powerup.OnEntityAdded(); }
        }

        public void Execute(List<Entity> entities) {
            foreach (Entity e in entities) {
                // A powerup not yet activated is left in the pool untouched.
                if (e.powerup.isActivated) {
                    switch (e.powerup.type) {
                        case PowerupType.HAMMER:
                            // With no charge left the hammer work is skipped entirely, though the
                            // entity is still consumed below.
                            if (GameServices.PowerupManager.GetPowerupCount(PowerupType.HAMMER) > 0) {
                                GameServices.Audio.PlayEffect("poweruphammer");
                                GameServices.PowerupManager.UsePowerup(PowerupType.HAMMER);
                                // appliedPiece is a tile, and its local position inside the piece
                                // is what childPositions holds. Casting truncates toward zero, so
                                // this matches an entry only when the tile sits on whole-number
                                // coordinates.
                                Vector3 hammeredTileLocalPos = e.powerup.appliedPiece.view.gameObject.transform.localPosition;
                                IntVector2 hammeredTileLocalPosIntVec2 = new IntVector2((int)hammeredTileLocalPos.x, (int)hammeredTileLocalPos.y);
                                // The piece entity is found from the tile's parent GameObject
                                // through its entity link.
                                Entity appliedPieceParent = e.powerup.appliedPiece.view.gameObject.transform.parent.gameObject.GetEntityLink().entity;
                                List<IntVector2> spawnablePiecePositions = new List<IntVector2>();
                                List<int> tilesToCheck = new List<int>();
                                // Group label per tile: tiles with the same label join the same
                                // new piece, -1 marks the hammered tile.
                                List<int> indexColors = new List<int>();
                                // Index i here matches index i in indexColors.
                                IntVector2[] childPositions = appliedPieceParent.piece.childPositions;
                                foreach(IntVector2 pos in childPositions) {
                                    indexColors.Add(indexColors.Count + 1);
                                }
                                //Cache the old piece to remove it from data and destroy
                                int oldPieceId = appliedPieceParent.piece.pieceId;
                                int oldPieceColorIndex = appliedPieceParent.piece.colorIndex;
                                Vector3 oldPieceSpawnPos = appliedPieceParent.piece.piecePosition;
                                float oldPieceSpawnRotZ = appliedPieceParent.piece.pieceRotatitonZ;
                                // The new pieces copy this Rigidbody2D body type, so a piece made
                                // static by FREEZE splits into static parts.
                                RigidbodyType2D pieceBodyType = e.powerup.appliedPiece.view.gameObject.transform.parent.gameObject.GetComponent<Rigidbody2D>().bodyType;
                                
                                // Each tile starts in its own group, the first one in group 1;
                                // neighbours take the lower label. If the first tile is the
                                // hammered one it is overwritten to -1.
                                indexColors[0] = 1;
                                // First pass spreads each tile's label to its neighbours with a
                                // higher one and queues the changed ones for a second pass.
                                for (int outerIndex = 0; outerIndex < childPositions.Length; outerIndex++) {
                                    IntVector2 outerIntVector2 = childPositions[outerIndex];
                                    if (outerIntVector2.Equals(hammeredTileLocalPosIntVec2)) {
                                        indexColors[outerIndex] = -1;
                                    } else {
                                        for (int innerIndex = 0; innerIndex < childPositions.Length; innerIndex++) {
                                            IntVector2 innerIntVector2 = childPositions[innerIndex]; 
                                            // A neighbour is relabelled only when its label is
                                            // higher, so labels only fall and each group settles
                                            // on its lowest index. The hammered tile is never
                                            // relabelled and never links two groups.
                                            if (!innerIntVector2.Equals(hammeredTileLocalPosIntVec2) && !outerIntVector2.Equals(innerIntVector2) && outerIntVector2.IsImmediateNeighborOf(innerIntVector2) && indexColors[innerIndex] > indexColors[outerIndex]) {
                                                indexColors[innerIndex] = indexColors[outerIndex];
                                                if(!tilesToCheck.Contains(innerIndex)) {
                                                    tilesToCheck.Add(innerIndex);
                                                }
                                            }
                                        }
                                    }
                                    // The outer tile has just spread its label, so it leaves the
                                    // queue; a tile lowered only after its own turn stays queued.
                                    if(tilesToCheck.Contains(outerIndex)) {
                                        tilesToCheck.Remove(outerIndex);
                                    }
                                }
                                // Second pass walks the queue, which may grow while iterating; a
                                // tile lowered again after its turn is queued again.
                                for (int index = 0; index < tilesToCheck.Count; index++) {
                                    IntVector2 outerIntVector2 = childPositions[tilesToCheck[index]];
                                    for (int innerIndex = 0; innerIndex < childPositions.Length; innerIndex++) {
                                        IntVector2 innerIntVector2 = childPositions[innerIndex];
                                        if (!innerIntVector2.Equals(hammeredTileLocalPosIntVec2) && !outerIntVector2.Equals(innerIntVector2) && outerIntVector2.IsImmediateNeighborOf(innerIntVector2) && indexColors[innerIndex] > indexColors[tilesToCheck[index]]) {
                                            indexColors[innerIndex] = indexColors[tilesToCheck[index]];
                                            // A tile is enqueued only when it is not already
                                            // waiting later in the queue. Example: tiles
                                            // (0,0),(3,0),(2,0),(1,0) with (0,1) hammered end the
                                            // first pass with labels 1,2,1,1,-1. The queued (2,0)
                                            // then passes 1 on to (3,0), giving one group.
                                            if (tilesToCheck.IndexOf(innerIndex, index + 1) < 0) {
                                                tilesToCheck.Add(innerIndex);
                                            }
                                        }
                                    }
                                }
                                
                                // Each label left becomes a piece; the hammered tile is left out.
                                for (int index = 1; index <= childPositions.Length; index++) {
                                    // Labels are the original 1-based indices, so 1 to Length
                                    // covers every possible group. A one-tile piece leaves only
                                    // -1, so nothing is spawned and the old piece is just removed.
                                    // Example: (0,0),(1,0),(2,0),(3,0) hammered at (1,0) ends with
                                    // labels 1,-1,3,3 and spawns two pieces.
                                    if (indexColors.Contains(index)) {
                                        spawnablePiecePositions.Clear();
                                        for (int i = 0; i < indexColors.Count; i++) {
                                            int indexColor = indexColors[i];
                                            if (indexColor == index) {
                                                spawnablePiecePositions.Add(childPositions[i]);
                                            }
                                        }
                                        
                                        // SetNextPieceId must come before GetLastPieceId so each
                                        // part gets a fresh id.
                                        GameServices.TowerDataManager.SetNextPieceId();
                                        // All parts reuse the old piece's position, rotation and
                                        // colour; only the tiles differ.
                                        Entity pieceEntity = PieceUtil.SpawnPiece(GameServices.TowerDataManager.GetLastPieceId(), oldPieceSpawnPos, oldPieceSpawnRotZ, spawnablePiecePositions.ToArray(), oldPieceColorIndex);
                                        GameObject goPiece = pieceEntity.view.gameObject;
                                        // New parts are marked collided at once and take the
                                        // cached body type.
                                        goPiece.GetComponent<PieceController>().SetCollided(true);
                                        goPiece.GetComponent<PieceController>().SetBodyType(pieceBodyType);
                                        
                                        // Each part is registered with tower data and recorded as
                                        // produced by the hammer. Its id is then passed with the
                                        // old id to CheckFreezeForNewPieces.
                                        GameServices.TowerDataManager.AddPieceToData(pieceEntity.piece);
                                        GameServices.PowerupManager.AddUsedPieceIdForPowerup(PowerupType.HAMMER, GameServices.TowerDataManager.GetLastPieceId());
                                        GameServices.PowerupManager.CheckFreezeForNewPieces(oldPieceId, GameServices.TowerDataManager.GetLastPieceId());
                                    }
                                }
                                
                                // The old piece is removed only after its parts exist, using the
                                // values cached above.
                                GameServices.TowerDataManager.RemovePieceFromData(appliedPieceParent.piece);
                                pool.DestroyEntity(appliedPieceParent);
                                
                            }
                            break;
                        case PowerupType.FREEZE:
                            if (GameServices.PowerupManager.GetPowerupCount(PowerupType.FREEZE) > 0) {
                                GameServices.Audio.PlayEffect("powerupfreeze");
                                GameServices.PowerupManager.UsePowerup(PowerupType.FREEZE);
                                // Every Piece entity is visited; ones without a view are skipped.
                                Entity[] pieceEntities = pool.GetGroup(GameMatcher.Piece).GetEntities();
                                for (int i = 0; i < pieceEntities.Length; ++i) {
                                    if (pieceEntities[i].hasView) {
                                        pieceEntities[i].view.gameObject.GetComponent<PieceController>().SetBodyType(RigidbodyType2D.Static);
                                        for (int j = 0; j < pieceEntities[i].view.gameObject.transform.childCount; j++) {
                                            // Every child must carry a SpriteRenderer, since its
                                            // colour is set directly.
                                            pieceEntities[i].view.gameObject.transform.GetChild(j).GetComponent<SpriteRenderer>().color = PieceColorUtil.GetPieceColor(PieceColorUtil.FROZEN_COLOR_ID);
                                        }
                                        // The stored colour index becomes FROZEN_COLOR_ID, so the
                                        // frozen colour is what PopulatePieceData saves and what a
                                        // later hammer split copies.
                                        pieceEntities[i].ReplacePiece(pieceEntities[i].piece.pieceId, pieceEntities[i].piece.piecePosition, pieceEntities[i].piece.pieceRotatitonZ, pieceEntities[i].piece.childPositions, PieceColorUtil.FROZEN_COLOR_ID);
                                        GameServices.TowerDataManager.PopulatePieceData(pieceEntities[i].piece);
                                        GameServices.PowerupManager.AddUsedPieceIdForPowerup(PowerupType.FREEZE, pieceEntities[i].piece.pieceId);
                                    }
                                }
                            }
                            break;
                    }
                    // Runs for any activated powerup, even when no charge was left and nothing was
                    // applied. Destroying the unique entity lets a new Powerup be added.
                    pool.DestroyEntity(e);
                    SimpleBus.PublishGameEvent(GameEvent.POWERUP_UPDATED, null);
                }
            }
        }

        void ISetPool.SetPool(Pool pool) {
            this.pool = pool;
        }
    }
}
