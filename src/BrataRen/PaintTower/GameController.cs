/*
 * Drives one game session's Entitas systems. InitGameController must run before the first Update,
 * because Update executes and cleans up the systems it builds. The game mode picks one of two
 * system sets that share most entries. Single mode adds LoadTowerSystem, BubbleSystem and
 * PowerupSystem, and level mode adds LevelSystem. On destroy, a finished single-mode game is
 * marked ended and END_GAME is published. The systems are then torn down and the shared game pool
 * is emptied for the next session.
 */
using System;
using System.Collections.Generic;
using Entitas;
using UnityEngine;
using UnityEngine.UI;

using BrataRen.PaintTower.Entitas;
using BrataRen.PaintTower.Bus;

using BrataRen.Tutorial;

namespace BrataRen.PaintTower
{
  /// <summary>
  /// Game controller.
  /// </summary>
  public class GameController : MonoBehaviour
  {
      /// <summary>
      /// Gets the duration.
      /// </summary>
      /// <value>The duration.</value>
      public float Duration { get; private set; }

      /// <summary>
      /// Set only by InitGameController and used every frame afterwards.
      /// </summary>
      private Systems systems;
      private GameObject rootGameObject;

      private void Start()
      {
      }

      /// <summary>
      /// Update the views and score.
      /// </summary>
      private void Update()
      {
          // Time.deltaTime is scaled, so Duration stops growing while timeScale is 0.
          Duration += Time.deltaTime;
          systems.Execute();
          systems.Cleanup();
      }

      /// <summary>
      /// Initializes the game controller.
      /// </summary>
      public void InitGameController(GameMode mode)
      {
          // Must exist before the system sets are built, because ViewSystem takes its transform as
          // the parent for views.
          rootGameObject = new GameObject("Game Views");

          var pools = Pools.sharedInstance;

          switch (mode)
          {
              case GameMode.SINGLE:
              {
                  systems = createSingleModeSystems(pools);
              }
              break;

              case GameMode.LEVEL:
              {
                  systems = createLevelModeSystems(pools);
              }
              break;
          }

          systems.Initialize();
      }

      /// <summary>
      /// Creates the systems.
      /// </summary>
      private Systems createSingleModeSystems(Pools pools)
      {
          var feature = new Feature("SingleModeSystems");

          // The systems execute in the order they are added, so view removal and creation come
          // before gameplay systems each frame.
          feature.Add(pools.game.CreateSystem(new RemoveViewSystem()));
          feature.Add(pools.game.CreateSystem(new ViewSystem(rootGameObject.transform)));
          feature.Add(pools.game.CreateSystem(new ChangeColorSystem()));
          feature.Add(pools.game.CreateSystem(new ChangeThemeSystem()));
          feature.Add(pools.game.CreateSystem(new CreateTowerSystem()));
          feature.Add(pools.game.CreateSystem(new LoadTowerSystem()));
          feature.Add(pools.game.CreateSystem(new SpawnSystem()));
          feature.Add(pools.game.CreateSystem(new RewardTowerSystem()));
          feature.Add(pools.game.CreateSystem(new BubbleSystem()));
          feature.Add(pools.game.CreateSystem(new PowerupSystem()));
          feature.Add(pools.game.CreateSystem(new AnimationSystem()));
          feature.Add(pools.game.CreateSystem(new ShadowTileSystem()));

          // Added last, so the tutorial and game-over checks see the state left by the gameplay
          // systems in the same frame.
          feature.Add(pools.game.CreateSystem(new TutorialSystem()));
          feature.Add(pools.game.CreateSystem(new GameOverSystem()));

          return feature;
      }

      private Systems createLevelModeSystems(Pools pools)
      {
          var feature = new Feature("LevelModeSystems");

          feature.Add(pools.game.CreateSystem(new RemoveViewSystem()));
          feature.Add(pools.game.CreateSystem(new ViewSystem(rootGameObject.transform)));
          feature.Add(pools.game.CreateSystem(new ChangeColorSystem()));
          feature.Add(pools.game.CreateSystem(new ChangeThemeSystem()));
          feature.Add(pools.game.CreateSystem(new CreateTowerSystem()));
          // LevelSystem takes the place of LoadTowerSystem. Bubble and powerup systems are left
          // out in this mode.
          feature.Add(pools.game.CreateSystem(new LevelSystem()));
          feature.Add(pools.game.CreateSystem(new SpawnSystem()));
          feature.Add(pools.game.CreateSystem(new RewardTowerSystem()));
          feature.Add(pools.game.CreateSystem(new AnimationSystem()));
          feature.Add(pools.game.CreateSystem(new ShadowTileSystem()));

          feature.Add(pools.game.CreateSystem(new TutorialSystem()));
          feature.Add(pools.game.CreateSystem(new GameOverSystem()));

          return feature;
      }

      /// <summary>
      /// Ons the destroy.
      /// </summary>
      private void OnDestroy()
      {
          // END_GAME is sent only when the game actually ended in single mode. Leaving early, or
          // playing level mode, skips it.
          if (Pools.sharedInstance.game.hasGameOver)
          {
              if (GameMode.SINGLE.Equals(Main.Instance.GetGameMode()))
              {
                  GameServices.TowerDataManager.SetGameEnded(true);

                  SimpleBus.PublishGameEvent(GameEvent.END_GAME, new Dictionary<string, object>
                  {
                      { "type", Constants.GameEndType.END_GAME }
                  });
              }
          }

          // Reactive systems are cleared after teardown, which destroys entities they collect, so
          // no collected entities are processed or kept retained during shutdown.
          systems.TearDown();
          systems.Cleanup();
          systems.ClearReactiveSystems();
          // Clears groups and component pools and resets the shared pool, so the next session
          // created through Pools.sharedInstance starts with no leftover entities.
          Pools.sharedInstance.game.ClearGroups();
          Pools.sharedInstance.game.ClearComponentPools();
          Pools.sharedInstance.game.Reset();

          // Removes the view root and every view parented under it.
          DestroyObject(rootGameObject);
      }
  }
}
