/*
 * Plays a pooled "ParticleMatch" effect at the first contact point when a tile first touches a
 * TowerElement that is not itself. The effect takes the sprite color of contact.otherCollider's
 * object, lightened, and the tile's z rotation. The collided flag makes this fire once;
 * PieceController sets it after its own collision, and ResetObjectValues clears it for reuse.
 */
using System;
using Entitas;
using UnityEngine;

namespace BrataRen.PaintTower {

public class TileController : MonoBehaviour {

  private bool isCollidedWithTower;

  void OnCollisionEnter2D(Collision2D other) {
    if(!isCollidedWithTower
      && other.gameObject.CompareTag("TowerElement")
      && !other.gameObject.Equals(gameObject)) {
      isCollidedWithTower = true;
      
      // Only the first contact point is used; the effect is placed at z 90.
      ContactPoint2D contact = other.contacts[0];
      Vector2 pos = contact.point;

      GameObject matchedGameObject = contact.otherCollider.gameObject;

      Color towerColor = matchedGameObject.GetComponent<SpriteRenderer>().color;

      GameObject particle = ObjectPool.GetInstance().GetObject("ParticleMatch");
      ParticleSystem.MainModule colorModule = particle.GetComponent<ParticleSystem>().main;
      // Color addition works per channel, alpha included: (0.5, 0.2, 0.2, 1) becomes (0.65, 0.35,
      // 0.35, 1.15).
      colorModule.startColor = towerColor + (Color.white * 0.15f);
      particle.transform.position = new Vector3(pos.x, pos.y, 90);
      particle.transform.rotation = Quaternion.Euler(0, 0, transform.localEulerAngles.z);
      particle.gameObject.SetActive(true);
    }
  }

  public void ResetObjectValues() {
    isCollidedWithTower = false;
  }

  void Awake() {
    isCollidedWithTower = false;
  }

  public void SetCollided(bool collided) {
    isCollidedWithTower = collided;
  }

  public bool GetCollided() {
    return isCollidedWithTower;
  }
}
}
