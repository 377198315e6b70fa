/*
 * Turns LeanTouch gestures into piece placements. A press on a board tile starts a path. Dragging
 * onto an adjacent tile extends it, and dragging back onto the previous tile undoes the last step.
 * Releasing with exactly pieceCount tiles creates an InputPiece entity. Every change is mirrored
 * into the pool's InputPosition and published as PIECE_COUNT and TILE_COLOR. Taps also pop
 * bubbles, and while a powerup is pending they either target a tile or cancel it. After each
 * placement, a cooldown blocks new paths.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;

using Lean;

using BrataRen.PaintTower.Entitas;
using BrataRen.PaintTower.Bus;
using BrataRen.Tutorial;

namespace BrataRen.PaintTower
{
	/// <summary>
	/// Input controller.
	/// </summary>
	public class InputController : MonoBehaviour
	{
		private Pool pool;

		/// <summary>
		/// Only this finger may extend or release the path; whenever it is set, inputPositions
		/// holds at least one tile.
		/// </summary>
		private LeanFinger draggingFinger;

		/// <summary>
		/// Kept in step with inputPositions: entry i is the highlight child of the tile at entry i,
		/// so an undo pops both lists together.
		/// </summary>
		private List<GameObject> activeInputPieces;
		private List<IntVector2> inputPositions;

		private int pieceCount;

		/// <summary>
		/// With timeLimit, forms the cooldown after a placement; MinValue lets the first press
		/// through.
		/// </summary>
		private DateTime inputReleaseTime;
		private double timeLimit;

		private static InputController instance;

		public InputController()
		{}

		public static InputController Instance
		{
			get
			{
				return instance;
			}
		}

		private void Awake()
		{
			// Whichever instance awakens last becomes the one returned by Instance.
			instance = this;
		}

		/// <summary>
		/// Initializes the input state.
		/// </summary>
		private void Start()
		{
			pool = Pools.sharedInstance.game;

			activeInputPieces = new List<GameObject>();
			inputPositions = new List<IntVector2>();

			// Seeds the count from the current value, because the event only reports later
			// changes.
			OnPieceCountChanged(GameServices.ScoreManager.PieceCount);

			inputReleaseTime = System.DateTime.MinValue;
			timeLimit = 0.5f;
		}

		/// <summary>
		/// Ons the piece count changed.
		/// </summary>
		/// <param name="pieceCountValue">Piece count value.</param>
		private void OnPieceCountChanged(int pieceCountValue)
		{
			pieceCount = pieceCountValue;
		}

		/// <summary>
		/// Ons the enable.
		/// </summary>
		protected void OnEnable()
		{
			SubscribeToInputEvents();

			GameServices.ScoreManager.OnPieceCountChanged += OnPieceCountChanged;
		}

		/// <summary>
		/// Ons the disable.
		/// </summary>
		protected void OnDisable()
		{
			UnSubscribeFromInputEvents();

			GameServices.ScoreManager.OnPieceCountChanged -= OnPieceCountChanged;
		}

		/// <summary>
		/// Subscribes to input events.
		/// </summary>
		public void SubscribeToInputEvents()
		{
			LeanTouch.OnFingerDown 	+= OnFingerDown;
			LeanTouch.OnFingerDrag 	+= OnFingerDrag;
			LeanTouch.OnFingerUp 	+= OnFingerUp;
		}

		/// <summary>
		/// Unsubscribes from input events.
		/// </summary>
		public void UnSubscribeFromInputEvents()
		{
			LeanTouch.OnFingerDown 	-= OnFingerDown;
			LeanTouch.OnFingerDrag 	-= OnFingerDrag;
			LeanTouch.OnFingerUp 	-= OnFingerUp;
		}

		/// <summary>
		/// Ons the finger down.
		/// </summary>
		/// <param name="finger">Finger.</param>
		public void OnFingerDown(LeanFinger finger)
		{
			// A second finger pressing during a drag cancels the whole path, as do a paused game,
			// a touch over GUI and game over.
			if (draggingFinger != null || Time.timeScale <= 0f || finger == null || finger.IsOverGui || pool == null || pool.hasGameOver)
			{
				ClearInputs ();
				return;
			}

			var ray = finger.GetRay();
			var hit = Physics2D.Raycast(ray.origin, ray.direction);

			if (hit.collider == null) {
				// A tap on empty space cancels a pending powerup.
				if (pool.hasPowerup) {
					GameServices.Audio.PlayEffect ("uitap");
					pool.RemovePowerup ();

					SimpleBus.PublishGameEvent(GameEvent.POWERUP_UPDATED, null);
				}
				return;
			}

			int layer = hit.collider.gameObject.layer;
			// With a powerup pending, a tile tap sets that tile as the target and consumes the
			// tap. Any other hit cancels the powerup and the tap carries on below.
			if (pool.hasPowerup) {
				if (layer.Equals (LayerMask.NameToLayer ("Tile"))) {
					var entity = hit.collider.gameObject.GetEntityLink ().entity;
					pool.ReplacePowerup (pool.powerup.type, true, false, entity);

					return;
				} else {
					pool.RemovePowerup ();

					SimpleBus.PublishGameEvent (GameEvent.POWERUP_UPDATED, null);
				}
			}

			if (hit.collider.gameObject.layer.Equals(LayerMask.NameToLayer("Bubble")))
			{
				// A bubble pops only while no animation runs, but the tap is consumed either way.
				if (!GameServices.AnimationManager.IsAnimationRunning())
				{
					var entity = hit.collider.gameObject.GetEntityLink().entity;
					entity.ReplaceBubble(entity.bubble.type, entity.bubble.position, true, true);
					GameServices.Audio.PlayEffect ("popbubble");
				}

				return;
			}


			// For example, with timeLimit 0.75, a press within 0.75 s of the last placement is
			// ignored.
			if ((System.DateTime.Now - inputReleaseTime).TotalSeconds <= timeLimit)
			{
				return;
			}

			if (hit.collider.gameObject.layer.Equals(LayerMask.NameToLayer("Board")))
			{
				var position = hit.collider.gameObject.GetEntityLink().entity.boardTile.position;

				draggingFinger = finger;

				inputPositions.Add(position);
				ChangeColor ();

				// Child 0 of a board tile is its highlight, which stays active while the tile is
				// in the path.
				hit.transform.GetChild(0).gameObject.SetActive(true);
				activeInputPieces.Add(hit.transform.GetChild(0).gameObject);

				SimpleBus.PublishGameEvent(GameEvent.PIECE_COUNT, new Dictionary<string, object>
					{
						{ "count", inputPositions.Count }
					});

				pool.ReplaceInputPosition(inputPositions);

				GameServices.Audio.PlayEffect ("inputtap");
			}
		}

		/// <summary>
		/// Ons the finger up.
		/// </summary>
		/// <param name="finger">Finger.</param>
		public void OnFingerUp(LeanFinger finger)
		{
			if (Time.timeScale <= 0f || finger == null || finger.IsOverGui || pool == null || pool.hasGameOver)
			{
				ClearInputs ();
				return;
			}

			if (finger == draggingFinger)
			{
				draggingFinger = null;

				// A path of any other length is discarded with no placement.
				if (inputPositions.Count == pieceCount)
				{
					if (pool.hasTutorial)
					{
						TutorialController.Instance.PublishNextEvent();
					}

					// minY starts at 2, so only rows below 2 lengthen the cooldown.
					var minY = 2;
					foreach (var pos in inputPositions)
					{
						if (pos.y < minY)
						{
							minY = pos.y;
						}
					}

					// For minY 0 the cooldown is 0.75 s. For minY 2 the formula gives 0.25, which
					// is raised to 0.5.
					timeLimit = Mathf.Max(0.5f, (3 - minY) * 0.25f);

					// ToArray copies the path, so clearing inputPositions below leaves the piece's
					// positions intact.
					pool.CreateEntity().AddInputPiece(inputPositions.ToArray(), false, false);

					inputReleaseTime = System.DateTime.Now;
				}

				foreach (var obj in activeInputPieces)
				{
					obj.SetActive(false);
				}

				inputPositions.Clear();
				activeInputPieces.Clear();
				ChangeColor ();

				pool.ReplaceInputPosition(inputPositions);

				SimpleBus.PublishGameEvent(GameEvent.PIECE_COUNT, new Dictionary<string, object>
					{
						{ "count", inputPositions.Count }
					});
			}
		}

		/// <summary>
		/// Ons the finger drag.
		/// </summary>
		/// <param name="finger">Finger.</param>
		public void OnFingerDrag(LeanFinger finger)
		{
			if (Time.timeScale <= 0f || finger == null || finger.IsOverGui || pool == null || pool.hasGameOver)
			{
				ClearInputs ();
				return;
			}

			if (finger == draggingFinger)
			{
				var ray = finger.GetRay();
				var hit = Physics2D.Raycast(ray.origin, ray.direction);

				if (hit.collider != null)
				{
					if (hit.collider.gameObject.layer.Equals (LayerMask.NameToLayer ("Board")))
					{
						var position = hit.collider.gameObject.GetEntityLink ().entity.boardTile.position;
						if (!inputPositions.Contains (position))
						{
							// Compared with the last tile, so the path grows one adjacent step at
							// a time.
							var isNeighbor = position.IsImmediateNeighborOf(inputPositions[inputPositions.Count - 1]);

							if (isNeighbor)
							{
								inputPositions.Add (position);
								ChangeColor ();

								hit.transform.GetChild (0).gameObject.SetActive (true);
								activeInputPieces.Add (hit.transform.GetChild (0).gameObject);
								pool.ReplaceInputPosition (inputPositions);

								SimpleBus.PublishGameEvent (GameEvent.PIECE_COUNT, new Dictionary<string, object> {
									{ "count", inputPositions.Count }
								});

								GameServices.Audio.PlayEffect ("inputtap");
							}
						}
						else
						{
							// For a path A, B, C, moving back onto B removes C. Moving onto any
							// other tile already in the path does nothing.
							if (inputPositions.Count >= 2 && inputPositions[inputPositions.Count - 2].Equals(position))
							{
								inputPositions.RemoveAt(inputPositions.Count - 1);
								ChangeColor ();
								activeInputPieces[activeInputPieces.Count - 1].SetActive(false);
								activeInputPieces.RemoveAt(activeInputPieces.Count - 1);

								pool.ReplaceInputPosition(inputPositions);

								SimpleBus.PublishGameEvent (GameEvent.PIECE_COUNT, new Dictionary<string, object> {
									{ "count", inputPositions.Count }
								});

								GameServices.Audio.PlayEffect ("inputtap");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Changes the color.
		/// </summary>
		private void ChangeColor () {
			// Tiles stay this neutral grey until the path length equals pieceCount, then take the
			// piece colour from TowerDataManager; InputTileVisualController applies the published
			// colour.
			Color tileColor = new Color32 (151, 167, 183, 255);
			if (inputPositions.Count == pieceCount) {
				tileColor = PieceColorUtil.GetPieceColor (GameServices.TowerDataManager.GetPieceColorIndex ());
			}
			SimpleBus.PublishGameEvent (GameEvent.TILE_COLOR, new Dictionary<string, object> {
				{ "color", tileColor }
			});
		}

		/// <summary>
		/// Does nothing before Start, because the lists and the pool are created there.
		/// </summary>
		public void ClearInputs ()
		{
			if (pool == null)
				return;
			// Dropping the finger makes later drag and release events from it ignored.
			draggingFinger = null;

			foreach (var obj in activeInputPieces) {
				obj.SetActive (false);
			}

			inputPositions.Clear ();
			activeInputPieces.Clear ();
			ChangeColor ();

			pool.ReplaceInputPosition (inputPositions);
			SimpleBus.PublishGameEvent (GameEvent.PIECE_COUNT, new Dictionary<string, object> {
				{ "count",
					inputPositions.Count
				}
			});
		}
	}
}
