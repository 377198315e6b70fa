/*
 * Runs a goal line that reacts to a piece reporting a collision. It publishes LINE_REACHED with
 * its y, fades out and spawns confetti at both screen sides. In single mode it also plays a sound,
 * shows "x1", raises the score multiplier, spawns three bubbles and announces pending powerup
 * bubbles. When the fade ends, LerpFade moves the line down one spacing step and stores the new
 * position in TowerDataManager. Update then fades it back in once the camera is near.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;

using Entitas;

namespace BrataRen.PaintTower
{
	public class LineController : MonoBehaviour
	{
		public Sprite crownLineSprite;
		public Sprite starLineSprite;

		private Pool pool;

		private bool isCollidedWithPiece;

		public LineController ()
		{}

		private void OnTriggerStay2D(Collider2D other)
		{
			if (!isCollidedWithPiece && other.gameObject.CompareTag("TowerElement"))
			{
				var pieceController = other.transform.parent.gameObject.GetComponent<PieceController>();
				if (pieceController != null) {
					if (pieceController.GetCollided()) {
						isCollidedWithPiece = true;

						SimpleBus.PublishGameEvent(GameEvent.LINE_REACHED, new Dictionary<string, object>
						{
							{ "posY", this.transform.position.y }
						});

						BrataRen.Framework.SceneAttach.SceneAttachment.AttachCoroutine(LerpFade(0.5f, 0f));
						// Turning off the collider stops any repeat trigger calls while the line
						// fades and moves.
						this.GetComponent<Collider2D>().enabled = false;

						// Confetti appears 3 units inside each horizontal camera edge, at the
						// line's height.
						var left = Util.GetBottomXBoundaryOfMainCamera()  + 3f;
						var right = Util.GetTopXBoundaryOfMainCamera()  - 3f;
						var leftPos = new Vector3(left, this.transform.position.y, 0f);
						var rightPos = new Vector3(right, this.transform.position.y, 0f);

						pool.CreateView(AssetLoadingType.ASYNC, "Confetti", true, leftPos, 0f);
						pool.CreateView(AssetLoadingType.ASYNC, "Confetti", true, rightPos, 0f);

						if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
						{
							GameServices.Audio.PlayEffect ("linepassed1");

							FloatingTextMeshManager.CreateFloatingText("x1", new Vector3(left, this.transform.position.y, 0), 2f,
								null, 2f, null, null, null, null, TMPro.TextAlignmentOptions.Bottom, false, true);

							GameServices.TowerDataManager.SetLineCollided(true);
							GameServices.ScoreManager.IncreaseScoreMultiplierToDB(1);
							pool.CreateEntity().AddBubble(BubbleUtil.GetRandomBubbleType(), BubbleUtil.GetRandomBubblePosition(), false, false);
							pool.CreateEntity().AddBubble(BubbleUtil.GetRandomBubbleType(), BubbleUtil.GetRandomBubblePosition(), false, false);
							pool.CreateEntity().AddBubble(BubbleUtil.GetRandomBubbleType(), BubbleUtil.GetRandomBubblePosition(), false, false);

							if (BubbleUtil.GetPowerupBubbleCount() > 0)
							{
								SimpleBus.PublishGameEvent(GameEvent.POWERUP, new Dictionary<string, object>
									{
										{ "type", "appear" },
										{ "amount", BubbleUtil.GetPowerupBubbleCount() }
									});

								// The count is reset to 0 so each batch of powerup bubbles is
								// announced once.
								BubbleUtil.SetPowerupBubbleCount(0);
							}
						}
					}
				}
			}
		}

		private void Update()
		{
			if (!isCollidedWithPiece) {
				if (this.transform.position.y - Camera.main.transform.position.y >= -1.9f) {
					// Only a fully hidden line starts a fade-in; the range check matches
					// SetCollided's hiding threshold of -1.9.
					if (this.transform.GetComponent<SpriteRenderer> ().color.a <= 0f) {
						BrataRen.Framework.SceneAttach.SceneAttachment.AttachCoroutine(LerpFade(0.3f, 1f));
						this.GetComponent<Collider2D>().enabled = true;
					}
				}
			}
		}

		public void ResetObjectValues()
		{
			isCollidedWithPiece = false;
		}

		private void Awake()
		{
			isCollidedWithPiece = false;
			pool = Pools.sharedInstance.game;
		}

		public void SetLineSprite()
		{
			if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
			{
				// Single mode uses the crown sprite and every other mode uses the star sprite.
				GetComponent<SpriteRenderer>().sprite = crownLineSprite;
			}
			else
			{
				GetComponent<SpriteRenderer>().sprite = starLineSprite;
			}
		}

		public void SetCollided(bool collided)
		{
			isCollidedWithPiece = collided;

			// A line forced to collided, or one more than 1.9 units below the camera, is hidden at
			// once with no fade. Otherwise only the collider is turned on, and Update fades it in
			// if it is hidden.
			if (collided || (this.transform.position.y - Camera.main.transform.position.y) < -1.9f) {
				var color = this.transform.GetComponent<SpriteRenderer> ().color;
				color.a = 0f;
				this.transform.GetComponent<SpriteRenderer> ().color = color;
				this.GetComponent<Collider2D>().enabled = false;
			} else {
				this.GetComponent<Collider2D>().enabled = true;
			}
		}

		IEnumerator LerpFade(float time, float alpha)
		{
			var originalColor = transform.GetComponent<SpriteRenderer>().color;
			var targetColor = transform.GetComponent<SpriteRenderer>().color;
			targetColor.a = alpha;

			float originalTime = time;

			while(time > 0f)
			{
				time -= Time.deltaTime;
				// The factor falls from 1 to 0, so the colour moves from its starting value to the
				// target alpha.
				transform.GetComponent<SpriteRenderer>().color = Color.Lerp(targetColor, originalColor, time / originalTime);
				yield return null;
			}
			transform.GetComponent<SpriteRenderer>().color = targetColor;

			if (isCollidedWithPiece) {
				// With a level, the drop is LINE_SPACING times the level's star constant. For a
				// constant of 3, the line moves down three spacings; without a level it moves one.
				float starInterval = pool.hasLevel ? Constants.Gameplay.LINE_SPACING * LevelUtil.GetLevelStarConstant(pool.level.levelId) : Constants.Gameplay.LINE_SPACING;
				float screenLeftBoundary = Util.GetBottomXBoundaryOfMainCamera ();
				Vector3 newPosition = new Vector3 (12.5f + screenLeftBoundary, this.transform.position.y - starInterval, 0f);
				this.transform.position = newPosition;

				// The position and flag are stored before OnLineAnimationCompleted is called, so
				// that call can read the updated values.
				GameServices.TowerDataManager.SetLinePosition (this.transform.position.y);
				GameServices.TowerDataManager.SetLineCollided (false);
				GameServices.TowerDataManager.OnLineAnimationCompleted ();

				isCollidedWithPiece = false;
			}
		}
	}
}
