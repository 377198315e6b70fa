/*
 * Drives one falling piece and keeps its entity and saved tower data in step with its physics
 * body. On enable it waits 0.2 s, then about every 0.1 s copies changed position or rotation into
 * the entity and TowerDataManager. It switches the Rigidbody2D between Static and Dynamic by
 * height relative to the camera, unless FREEZE is active for the piece. Once the piece passes
 * REMOVE_Y_LIMIT, its entity is destroyed. Its first contact with a TowerElement measures a new
 * tower height, awards floating score text, ends the input-piece animation and later marks its
 * tiles as collided. Reaching a Border while not Static, or moving fast at the static limit, sets
 * game over.
 */
using Entitas;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Entitas;
using System;
using TMPro;
using UnityEngine;

namespace BrataRen.PaintTower {
	public class PieceController : MonoBehaviour {

		private Pool pool;
		private bool isCollidedWithTower;
		private bool isReadyToUpdate;
		private Vector3 savedPosition;
		private float savedRotationZ;
		private float timeSinceLastCalled;
		/// <summary>
		/// Minimum seconds between transform checks; timeSinceLastCalled adds Time.deltaTime each
		/// frame and resets only when a check runs, so at 60 fps a check runs about every 7th
		/// frame.
		/// </summary>
		private float delay = 0.1f;

		void Awake() {
			// The body starts Static; CheckBodyTypeAndEndCondition makes it Dynamic once Update
			// runs.
			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			savedPosition = transform.position;
			savedRotationZ = transform.localEulerAngles.z;
			isCollidedWithTower = false;
			pool = Pools.sharedInstance.game;
    }

		void OnEnable() {
			isReadyToUpdate = false;
			// Each enable, including reuse from the object pool, gets a 0.2 s wait before Update
			// does anything.
			Util.DelayedCall(.2f, () => {
				isReadyToUpdate = true;
			});
		}
		
		// Update is called once per frame
		void Update () {
			timeSinceLastCalled += Time.deltaTime;

			if(gameObject.activeSelf && isReadyToUpdate) {
				Entity entity = gameObject.GetEntityLink().entity;

				if (entity != null && entity.hasPiece) {
					// Removal is checked before the throttled work, so it happens on the first
					// frame past the limit; only SINGLE mode also drops the piece from saved tower
					// data.
					if((transform.position.y - Camera.main.transform.position.y) >= Constants.Gameplay.REMOVE_Y_LIMIT) {
						if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode())) {
							GameServices.TowerDataManager.RemovePieceFromData(entity.piece);
						}
						pool.DestroyEntity(entity);
						return;
					}

					if(timeSinceLastCalled > delay) {
						CheckTransformValues();
						// A frozen piece skips the body-type switch, so its body keeps whatever
						// type it has.
						if(!GameServices.PowerupManager.IsPowerupUsedForPieceId(PowerupType.FREEZE, entity.piece.pieceId)) {
							CheckBodyTypeAndEndCondition();
						}
						timeSinceLastCalled = 0;
					}
				}
			}
		}

	void OnCollisionEnter2D(Collision2D other) {
			// Runs once per piece until ResetObjectValues or SetCollided(false) clears the flag;
			// self-contact and contact after game over are ignored.
			if(!isCollidedWithTower
				&& other.gameObject.CompareTag("TowerElement")
				&& !pool.hasGameOver && !other.gameObject.Equals(gameObject)) {
				SetCollided(true);
				GameServices.Audio.PlayEffect(AudioUtil.GetRandomBlockHit(), 1f, 1f, false);

				float pieceMinY = GetColliderBoundMinYPos();
				Bounds towerBounds = Main.Instance.GetPieceBaseGameObject().GetComponentInChildren<Collider2D>().bounds;
				float towerMinYPos = towerBounds.min.y;
				// Worked example: base collider min y -4 and lowest piece collider -6 give height
				// 2; since the bounds start at the base, the height is never negative.
				float towerHeight = towerMinYPos - pieceMinY;

				if(GameServices.TowerDataManager.GetTowerHeight() < towerHeight) {
					// increase tower height
					pool.ReplaceTowerHeight(towerHeight);
					GameServices.TowerDataManager.SetTowerHeight(towerHeight);
					if(GameMode.SINGLE.Equals(Main.Instance.GetGameMode())) {
						// Shows five times the score multiplier, for example "+10" at multiplier
						// 2, one unit below the piece's lowest point.
						string scorePrefix = "+" + GameServices.ScoreManager.ScoreMultiplier * 5;
            Vector3? pos = new Vector3(0, pieceMinY - 1, 0);
            FloatingTextMeshManager.CreateFloatingText(scorePrefix, pos, 1f, null, 1.5f, null, null, null, null, TextAlignmentOptions.Center, false, false);
          }
        }

				Entity entity = gameObject.GetEntityLink().entity;

        if(entity != null && entity.hasInputPiece) {
					GameServices.AnimationManager.SetAnimationRunningState(false);
					// The input piece keeps its positions and has both flags set to true.
					entity.ReplaceInputPiece(entity.inputPiece.piecePositions, true, true);
				}

				// Tiles are marked collided 0.2 s later, so TileController can still play its own
				// hit effect within that window.
				Util.DelayedCall(.2f, () => {
					foreach (TileController childObject in transform.GetComponentsInChildren<TileController>()) {
						childObject.SetCollided(true);
					}
				});
			}
		}

		void OnTriggerEnter2D(Collider2D other) {
			// A Static piece touching the border does not end the game.
			if(other.gameObject.CompareTag("Border")
				&& !pool.hasGameOver
				&& GetComponent<Rigidbody2D>().bodyType != RigidbodyType2D.Static) {
				Pools.sharedInstance.game.ReplaceGameOver(false);
			}
		}

		void CheckTransformValues() {
			float changeInPos = (transform.position - savedPosition).magnitude;
			// DeltaAngle wraps the change into the range -180 to 180: saved 1 and current 359 give
			// 358, and DeltaAngle(358, 360) is 2, counted as a real change.
			float changeInRot = Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.z - savedRotationZ, 360f));
			if(changeInPos > 0.1f || changeInRot > 0.1f) {
				Entity entity = gameObject.GetEntityLink().entity;
				// Id, child positions and color are kept; only position and z rotation are
				// updated, then the tower data is refreshed from the entity.
				entity.ReplacePiece(entity.piece.pieceId,
					transform.position,
					transform.localEulerAngles.z,
					entity.piece.childPositions,
					entity.piece.colorIndex);
				GameServices.TowerDataManager.PopulatePieceData(entity.piece);

				savedPosition = transform.position;
				savedRotationZ = transform.localEulerAngles.z;
			}
		}

		void CheckBodyTypeAndEndCondition() {
			// At or past STATIC_Y_LIMIT the piece is frozen; an upward speed above 5 at that
			// moment also ends the game.
			if(transform.position.y - Camera.main.transform.position.y >= Constants.Gameplay.STATIC_Y_LIMIT) {
				if(GetComponent<Rigidbody2D>().velocity.y > 5) {
					Pools.sharedInstance.game.ReplaceGameOver(false);
				}
				GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
				return;
			}

			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
		}

		/// <summary>
		/// Resets for reuse from the pool; unlike Awake, it leaves the body Dynamic.
		/// </summary>
		public void ResetObjectValues() {
			savedPosition = Vector3.zero;
			savedRotationZ = 0;
			isCollidedWithTower = false;
			GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
		}

		public void SetCollided(bool collided) {
			isCollidedWithTower = collided;
		}

		public bool GetCollided() {
			return isCollidedWithTower;
		}

		public void SetBodyType(RigidbodyType2D bodyType) {
			GetComponent<Rigidbody2D>().bodyType = bodyType;
		}

		public void SetMass() {
		}

		Vector3 GetBaseBoundPos() {
			Bounds towerBounds = Main.Instance.GetPieceBaseGameObject().GetComponentInChildren<Collider2D>().bounds;
			return new Vector3(0, towerBounds.min.y, 0);
		}

		public float GetColliderBoundMinYPos() {
			// The bounds start as a point at the base's min y, so the result is the lower of that
			// and every child collider's min y.
			Bounds bounds = new Bounds(GetBaseBoundPos(), Vector3.zero);

			Collider2D[] colliders = GetComponentsInChildren<Collider2D>();

			foreach (Collider2D col in colliders) {
				bounds.Encapsulate(col.bounds);
			}

			return bounds.min.y;
		}
	}
}
