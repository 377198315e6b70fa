/*
 * Bobs a bubble up and down along its own up axis and destroys its linked entity once the bubble
 * is far enough above the main camera.
 */
using Entitas;
using BrataRen.Framework.View;
using UnityEngine;

namespace BrataRen.PaintTower
{
    public class BubbleController : MonoBehaviour
    {
        #region Fields

        private float amplitude;
        private float frequency;
        #endregion

        #region MonoBehaviour Functions

        void Start()
        {
            amplitude = Random.Range(0.4f, 0.8f);
            frequency = Random.Range(0.3f, 0.5f);
        }

        void Update()
        {
            // Adds the change in amplitude·sin(2πf·t) since the last frame, so the summed offset
            // follows the sine whatever the frame rate; with f = 0.4 one cycle lasts 2.5 seconds.
            transform.position += amplitude * (Mathf.Sin(2 * Mathf.PI * frequency * Time.time) - Mathf.Sin(2 * Mathf.PI * frequency * (Time.time - Time.deltaTime))) * transform.up;

            if (transform.position.y - Camera.main.transform.position.y >= Constants.Gameplay.STATIC_Y_LIMIT)
            {
                var entity = gameObject.GetEntityLink().entity;

                // Skips destruction when the link has no entity or the entity no longer has a
                // bubble component.
                if (entity != null && entity.hasBubble)
                {
                    Pools.sharedInstance.game.DestroyEntity(entity);
                }
            }
        }
        #endregion
    }
}
