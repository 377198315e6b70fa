/*
 * Holds splash-screen and start-up settings in a ScriptableObject. It loads lazily from the
 * Resources asset "GameConfig" and is cached statically; Main.Awake reads frame rate and
 * multi-touch from it.
 */
using UnityEngine;

[CreateAssetMenu]
public class GameConfig : ScriptableObject
{
  private static GameConfig instance;
  [Header("Splash Screen")]
  [Tooltip("Logo will scale to this size")]
  public float scale;
  [Tooltip("The time it takes to scale after the logo is faded in completely")]
  public float splashScreenDuration;
  public bool multiTouchEnabled;


  [Header("Configuration")]
  public int targetFrameRate = 60;
  public bool showTutorial = true;

  public static GameConfig Instance {
    get {
      if (instance == null) {
        // If the asset cannot be loaded, Load returns null, nothing is cached, and the next access
        // tries again.
        instance = Resources.Load<GameConfig>("GameConfig");
      }
      return instance;
    }
  }
}
