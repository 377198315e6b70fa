/*
 * Runs a spacer line that hides once a piece reporting a collision touches it, then drops lower
 * and fades back in when the camera nears it. OnTriggerStay2D sets isCollidedWithPiece, turns off
 * the collider and starts a fade to alpha 0. When that fade ends, LerpFade moves the line down and
 * clears the flag. Update then fades it back in once it is no more than 1.9 units below the
 * camera. SetCollided lets other code force either state without a fade.
 */
using UnityEngine;
using System.Collections;
using Entitas;

using BrataRen.PaintTower.Entitas;

namespace BrataRen.PaintTower
{
	public class EmptyLineController : MonoBehaviour
	{
		/// <summary>
		/// Read only in LerpFade, for the current level id when choosing the drop distance.
		/// </summary>
		private Pool pool;

		private bool isCollidedWithPiece;
		/// <summary>
		/// Counts fade-ins, starting at 1, and sets when the drop is doubled.
		/// </summary>
		private int showedCount;

		public EmptyLineController ()
		{
		}

		private void OnTriggerStay2D(Collider2D other)
		{
			// Turning off the collider stops further trigger calls after the first hit.
			if (!isCollidedWithPiece && other.gameObject.CompareTag("TowerElement")) {
				var pieceController = other.transform.parent.gameObject.GetComponent<PieceController>();
				if (pieceController != null) {
					if (pieceController.GetCollided()) {
						isCollidedWithPiece = true;

						BrataRen.Framework.SceneAttach.SceneAttachment.AttachCoroutine(LerpFade(0.5f, 0f));
						this.GetComponent<Collider2D>().enabled = false;
					}
				}
			}
		}

		private void Update()
		{
			if (!isCollidedWithPiece) {
				// The y difference is at least -1.9 when the line is no more than 1.9 units below
				// the camera.
				if (this.transform.position.y - Camera.main.transform.position.y >= -1.9f) {
					// Only a fully hidden line starts a fade-in, so a visible line does not
					// restart it every frame.
					if (this.transform.GetComponent<SpriteRenderer> ().color.a <= 0f) {
						BrataRen.Framework.SceneAttach.SceneAttachment.AttachCoroutine(LerpFade(0.3f, 1f));
						this.GetComponent<Collider2D>().enabled = true;
						showedCount++;
					}
				}
			}
		}

		public void ResetObjectValues()
		{
			isCollidedWithPiece = false;
			// Resets the count to the same starting value that Awake uses.
			showedCount = 1;
		}

		private void Awake()
		{
			isCollidedWithPiece = false;
			pool = Pools.sharedInstance.game;
			showedCount = 1;
		}

		public void SetCollided(bool collided)
		{
			isCollidedWithPiece = collided;

			// A line forced to collided, or one below the visible range, is hidden at once with no
			// fade. Otherwise only the collider is turned on, and Update handles the fade-in.
			if (collided || (this.transform.position.y - Camera.main.transform.position.y) < -1.9f) {
				var color = this.transform.GetComponent<SpriteRenderer> ().color;
				color.a = 0f;
				this.transform.GetComponent<SpriteRenderer> ().color = color;
				this.GetComponent<Collider2D>().enabled = false;
			} else {
				this.GetComponent<Collider2D>().enabled = true;
			}
		}

		/// <summary>
		/// The lerp factor time/originalTime falls from 1 to 0, so the colour moves from the
		/// starting colour to the target. With time 0.5, after 0.1 s the factor is 0.8.
		/// </summary>
		IEnumerator LerpFade(float time, float alpha)
		{
			var originalColor = transform.GetComponent<SpriteRenderer>().color;
			var targetColor = transform.GetComponent<SpriteRenderer>().color;
			targetColor.a = alpha;

			float originalTime = time;

			while(time > 0f)
			{
				time -= Time.deltaTime;
				transform.GetComponent<SpriteRenderer>().color = Color.Lerp(targetColor, originalColor, time / originalTime);
				yield return null;
			}
			// Sets the exact target colour after the loop ends.
			transform.GetComponent<SpriteRenderer>().color = targetColor;

			if (isCollidedWithPiece) {
				// For example, with a star constant of 2 and showedCount 3, the multiplier 4
				// divides evenly, so the drop is 20 and showedCount becomes 4.
				var multiplier = showedCount + 1;
				float starInterval = 10f;
				if (multiplier % LevelUtil.GetLevelStarConstant(pool.level.levelId) == 0) {
					starInterval = 20f;
					showedCount++;
				}

				float screenLeftBoundary = Util.GetBottomXBoundaryOfMainCamera ();
				transform.position = new Vector3 (12.5f + screenLeftBoundary, transform.position.y - starInterval, 0f);
				// Clearing the flag lets Update fade the moved line back in.
				isCollidedWithPiece = false;
			}
		}
	}
}
