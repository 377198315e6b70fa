/*
 * Boots the game services, routes consent events, and runs each game from start to end. Awake sets
 * the singleton and registers the first consent listener, then hands InitialCall to
 * GameServices.Initialize, which prepares the entity pools, object pool, theme, ads and store
 * offer. Play records the mode, presents the in-game menu, publishes START_GAME and creates a
 * "Game Controller" object whose components are attached a frame later. EndGame and Restart
 * publish END_GAME, save or reset data and destroy that object. The gameMode field is shared state
 * that picks which data is saved on end, pause and quit.
 */
using System;
using System.Collections.Generic;
using Entitas;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Core.Helpers;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.MenuSystem;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Ads;
using BrataRen.PaintTower.Analytics;
using BrataRen.PaintTower.Bus;
using BrataRen.PaintTower.Entitas;
using BrataRen.PaintTower.Notification;
using BrataRen.Themes;
using UnityEngine;

namespace BrataRen.PaintTower {

  public class Main : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every Main and exists before Awake runs; both consent handlers
    /// below only call GrantConsent or RevokeConsent on it.
    /// </summary>
    public static GDPRManager gdprManager = new GDPRManager();

    public MenuManager menuManager;

    private GameObject game;

    private GameObject tower;
    private GameObject towerPieces;
    private GameObject pieceBase;
    private GameObject line;

    /// <summary>
    /// Starts as NONE and is only changed by Play, so after a game ends it keeps the last mode
    /// played and pause or quit still saves that mode's data.
    /// </summary>
    private GameMode gameMode;

    /// <summary>
    /// Set in Awake; PieceController reaches the game mode and the piece base object through
    /// Main.Instance.
    /// </summary>
    private static Main instance;
    public static Main Instance {
      get {
        return instance;
      }
    }

    // Use this for initialization
    void Awake() {
      // Assigned before any listener or callback is registered, so handlers that run during
      // start-up can already use Instance.
      instance = this;
      gameMode = GameMode.NONE;

      Application.targetFrameRate = GameConfig.Instance.targetFrameRate;
      Input.multiTouchEnabled = GameConfig.Instance.multiTouchEnabled;
      // Registered before GameServices.Initialize, so a consent change raised while services start
      // up still reaches GdprConsentChanged.
      EventDispatcher.AddEventListener("gdpr-consent-change", GdprConsentChanged, false);
      ContextInitializer.Initialize();

      // InitialCall uses GameServices managers throughout, so it is passed here as a callback
      // rather than called directly.
      GameServices.Initialize(InitialCall);
    }

    void InitialCall() {
      menuManager.enabled = true;

      OnApplicationPause(false);

      Debug.LogWarning("ololo");

      var pools = Pools.sharedInstance;
      // Entity pools are set up before anything that reads Pools.sharedInstance.game, such as
      // EndGame and PieceController.
      pools.SetAllPools();

      InitializeObjectPool();

      // Has no setter; PieceController reads a Collider2D among its children to measure tower
      // height and piece bounds.
      pieceBase = new GameObject("Piece Base");

      ThemeUtil.LoadTheme();
      
      GameServices.AdManager.PrepareRewardedVideo();

      SimpleBus.PublishGameEvent(GameEvent.FETCH_PRODUCTS, null);

      // The starter pack is offered only once the game index is above 0: with index 0 no offer is
      // made even when the store allows one.
      if (GameServices.AnalyticsReceiverProvider.GetGameIndex() > 0
        && GameServices.StoreManager.CanOfferStarterPack()) {
        GameServices.StoreManager.OfferStarterPack();
      }

      // The boot-complete consent listener is added only after everything above has run.
      EventDispatcher.AddEventListener("gdpr-boot-complete", GDPRServiceConsentChanged, true);
    
    }



    /// <summary>
    /// Ignores payloads without the status key; the value is cast straight to ConsentStatus, and
    /// any status other than ACCEPT or DENY changes nothing.
    /// </summary>
    private void GdprConsentChanged(string i_eventtype, Dictionary<string, object> i_eventpayload) {
      if (!i_eventpayload.ContainsKey("gdpr-consent-change-payload-concent-status")) {
        return;
      }

      ConsentStatus statusvalue = (ConsentStatus)i_eventpayload["gdpr-consent-change-payload-concent-status"];
      Debug.Log("Consent Status Changed To : " + statusvalue);

      if (statusvalue == ConsentStatus.ACCEPT) {
        gdprManager.GrantConsent();
      }
      else if (statusvalue == ConsentStatus.DENY) {
        gdprManager.RevokeConsent();
      }
    }

    /// <summary>
    /// Same handling as GdprConsentChanged, but for the boot-complete event and its own payload
    /// key.
    /// </summary>
    private void GDPRServiceConsentChanged(string i_eventtype, Dictionary<string, object> i_eventpayload) {
      if (!i_eventpayload.ContainsKey("gdpr-boot-complete-payload-concent-status")) {
        return;
      }

      ConsentStatus status = (ConsentStatus)i_eventpayload["gdpr-boot-complete-payload-concent-status"];

      if (status == ConsentStatus.ACCEPT) {
        gdprManager.GrantConsent();
      }
      else if (status == ConsentStatus.DENY) {
        gdprManager.RevokeConsent();
      }
    }

    // Update is called once per frame
    void Update() {
      // Popups are checked before the menu underneath, so the back key first closes whatever popup
      // is showing.
      if (Input.GetKeyDown(KeyCode.Escape)) {
        Menu menu = menuManager.GetPresentingPopup();

        if (menu is TutorialPopup) {
          Application.Quit();
        }
        else if (menu is RewardPopup) {
          // Declining the reward popup ends the game as a real game over (isQuit false), not as a
          // return to menu.
          EndGame(false);
        }
        else if (menu != null) {
          // Other popups get their disappear callback before being removed from the queue.
          menu.OnWillDisappear(null);
          menuManager.Dequeue(menu);
        }
        else {
          menu = menuManager.GetPresentingMenu();
          if (menu is InGameMenu || menu is LevelInGameMenu) {
            // While an animation runs, the back key is ignored during play.
            if (!GameServices.AnimationManager.IsAnimationRunning()) {
              EndGame(true);
            }
          }
          else if (!(menu is MainMenu)) {
            menuManager.Present<MainMenu>(false);
          }
          else {
            // Quits only from MainMenu; any other menu returns to MainMenu first.
            Application.Quit();
          } 


        }
      }
    }

    /// <summary>
    /// Modes other than SINGLE and LEVEL skip the switch but still create the controller object.
    /// </summary>
    public void Play(GameMode mode = GameMode.SINGLE) {
      ThemeUtil.LoadTheme();

      gameMode = mode;

      switch (gameMode) {
        case GameMode.SINGLE:
          GameServices.TowerDataManager.LoadTowerData();
          menuManager.Present<InGameMenu>(false);
          SimpleBus.PublishGameEvent(GameEvent.START_GAME,
            new Dictionary<string, object>() {
            { "type", GameServices.TowerDataManager.HasUnfinishedGame() ? Constants.GameStartType.LOAD_GAME : Constants.GameStartType.NEW_GAME }
            });
          break;
        case GameMode.LEVEL:
          // Level games start from empty tower and reward data, so they are always NEW_GAME.
          GameServices.TowerDataManager.ResetTowerAndRewardData();
          menuManager.Present<LevelInGameMenu>(false);
          SimpleBus.PublishGameEvent(GameEvent.START_GAME,
            new Dictionary<string, object>() {
            { "type", Constants.GameStartType.NEW_GAME }
            });
          break;
      }

      // A new object is created on each Play; the previous one must already have been removed by
      // DestroyGame, since only this reference is kept.
      game = new GameObject("Game Controller");
      // Components are added one frame later, after this frame's menu change and START_GAME
      // publish have happened.
      Util.FrameDelayedCall(1, () => {
        game.AddComponent<InputController>();
        game.AddComponent<GameController>().InitGameController(gameMode);
      });

      GameServices.TowerDataManager.SetGameEnded(false);
      GameServices.AdManager.IncreaseRestartGameCount();
      GameServices.CrossPromo.SyncLocalAndRemoteCreatives();
    }

    /// <summary>
    /// Shows the reward popup at most once per game index: with current index 5 and last shown
    /// index 5, it skips straight to EndGame. It also needs a rewarded video ready and a reward
    /// piece id above 0. When the popup is shown the game is not ended here; tower and reward data
    /// are saved first, and the popup's back-key path later calls EndGame(false).
    /// </summary>
    public void RewardBeforeEndGame(bool isQuit) {
      if (GameServices.AdManager.CanShowRewardedVideo()) {
        // check if reward data will reward
        if (GameServices.TowerDataManager.GetRewardTowerData().pieceId > 0) {
          int currentGameIndex = GameServices.AnalyticsReceiverProvider.GetGameIndex();
          int lastShowGameIndex = GameServices.AdManager.GetLastEndGameRVShowedGameIndex();
          if (lastShowGameIndex < currentGameIndex) {
            GameServices.TowerDataManager.SaveTowerData();
            GameServices.TowerDataManager.SaveRewardTowerData();
            menuManager.CloseAllOtherPopups<RewardPopup>();
            GameServices.AdManager.SetLastEndGameRVShowedGameIndex(currentGameIndex);
            menuManager.Present<RewardPopup>(false);
            return;
          }
        }
      }
      EndGame(isQuit);
    }

    public void EndGame(bool isQuit) {
      int gameIndex = GameServices.AnalyticsReceiverProvider.GetGameIndex();
      // Index 0 or 1 resets notifications after 0.5 s of real time; from index 2 on an
      // interstitial is shown after 0.25 s instead.
      if (gameIndex < 2) {
        Util.RealTimeDelayedCall(0.5f, NotificationUtil.ResetNotifications);
      } else {
        Util.RealTimeDelayedCall(0.25f, () => {
          GameServices.AdManager.ShowInterstitial();
        });
      }

      // Clears the game-over component so it is not still set when the next game starts.
      if(Pools.sharedInstance.game.hasGameOver) {
        Pools.sharedInstance.game.RemoveGameOver();
      }

      if (GameMode.SINGLE.Equals(gameMode)) {
        EndGameSingleMode(isQuit);
      } else if (GameMode.LEVEL.Equals(gameMode)) {
        EndGameLevelMode(isQuit);
      }

      // Runs for every mode, including NONE, after the mode-specific handling.
      DestroyGame();
    }

    private void EndGameSingleMode(bool isQuit) {
      menuManager.CloseAll();
      menuManager.Present<MainMenu>(false);

      // Quitting saves tower, reward and powerup data so the game can be loaded by the next SINGLE
      // Play; a real game over clears that data instead.
      if (isQuit) {
        SimpleBus.PublishGameEvent(GameEvent.END_GAME,
          new Dictionary<string, object>() {
            { "type", Constants.GameEndType.BACK_TO_MENU }
        });
        GameServices.TowerDataManager.SaveTowerData();
        GameServices.TowerDataManager.SaveRewardTowerData();

        GameServices.PowerupManager.SavePowerupData();
        GameServices.PowerupManager.SaveRewardPowerupData();
        GameServices.PowerupManager.ResetUsedPowerupCounts();
      }
      else {
        SimpleBus.PublishGameEvent(GameEvent.END_GAME,
          new Dictionary<string, object>() {
            { "type", Constants.GameEndType.END_GAME }
        });
        GameServices.Audio.PlayEffect("gameover", 1f, 1f, false);
        // The resets wait one frame, so this frame's END_GAME handling and the Destroy from
        // EndGame (which Unity performs at the end of the frame) come before the data is cleared.
        Util.FrameDelayedCall(1, () => {
          GameServices.ScoreManager.ResetScoreDBAndAction();
          GameServices.ScoreManager.ResetPieceCountDBAndAction();
          GameServices.ScoreManager.ResetScoreMultiplierDBAndAction();
          GameServices.TowerDataManager.ResetTowerAndRewardData();
          GameServices.TowerDataManager.SetGameEnded(true);
          GameServices.PowerupManager.ResetLastUsedPieceIds();
          GameServices.PowerupManager.ResetUsedPowerupCounts();
        });
      }
    }

    private void EndGameLevelMode(bool isQuit) {
      // Level progress is saved whether the player quit or finished.
      GameServices.LevelDataManager.SaveLevelDatas();

      if (isQuit) {
        SimpleBus.PublishGameEvent(GameEvent.END_GAME,
          new Dictionary<string, object>() {
            { "type", Constants.GameEndType.BACK_TO_MENU }
        });
      }
      else {
        SimpleBus.PublishGameEvent(GameEvent.END_GAME,
          new Dictionary<string, object>() {
            { "type", Constants.GameEndType.LEVEL_END_GAME }
        });
        GameServices.Audio.PlayEffect("gameover", 1f, 1f, false);
        // Only a finished level closes all menus; on quit, LevelsMenu is presented over whatever
        // is open.
        menuManager.CloseAll();
      }

      menuManager.Present<LevelsMenu>(false);
    }

    public void Restart() {
      int gameIndex = GameServices.AnalyticsReceiverProvider.GetGameIndex();
      if (gameIndex < 2) {
        Util.RealTimeDelayedCall(0.25f, NotificationUtil.ResetNotifications);
      }
      else if (!IsAppRateWillReveal()) {
        Util.RealTimeDelayedCall(0.25f, () => {
          GameServices.AdManager.ShowInterstitial();
        });
      }

      // Stays -1 in SINGLE mode, so the check below skips restoring a level.
      int levelId = -1;
      switch (gameMode) {
        case GameMode.SINGLE:
          SimpleBus.PublishGameEvent(GameEvent.END_GAME,
            new Dictionary<string, object>() {
              { "type", Constants.GameEndType.RESTART }
            });
          break;
        case GameMode.LEVEL:
          // Read before DestroyGame and the delayed resets, so the level can be set again after
          // the data is cleared.
          levelId = Pools.sharedInstance.game.level.levelId;
          SimpleBus.PublishGameEvent(GameEvent.END_GAME,
            new Dictionary<string, object>() {
              { "type", Constants.GameEndType.LEVEL_RESTART }
            });
          break;
      }
      DestroyGame();

      // After a frame the same resets as a game over run, the level is restored with 0 as its
      // second value, and Play starts again in the same mode; Play then sets game-ended back to
      // false.
      Util.FrameDelayedCall(1, () => {
        GameServices.ScoreManager.ResetScoreDBAndAction();
        GameServices.ScoreManager.ResetPieceCountDBAndAction();
        GameServices.ScoreManager.ResetScoreMultiplierDBAndAction();
        GameServices.TowerDataManager.ResetTowerAndRewardData();
        GameServices.TowerDataManager.SetGameEnded(true);
        GameServices.PowerupManager.ResetLastUsedPieceIds();
        GameServices.PowerupManager.ResetUsedPowerupCounts();
        if (levelId > 0) {
          Pools.sharedInstance.game.ReplaceLevel(levelId, 0);
        }
        Play(gameMode);
      });
    }

    private void DestroyGame() {
      Destroy(game);
    }

    private void InitializeObjectPool() {
      // The second argument of each RegisterObject is the key later passed to GetObject, as
      // TileController does with "ParticleMatch".
      ObjectPool.GetInstance().Init(this.transform);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Piece/Tile", "Tile", 100);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/InputTile", "InputTile", 12);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/ShadowInputTile", "ShadowInputTile", 12);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Piece/PieceRB2D", "PieceRB2D", 100);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/Base", "Base", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/GameBase", "GameBase", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/Border", "Border", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/Line", "Line", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/EmptyLine", "EmptyLine", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/TutorialHand", "TutorialHand", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Extras/Crown", "Crown", 2);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Extras/Star", "Star", 2);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/TowerPieces", "TowerPieces", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Tower/Tower", "Tower", 1);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Effects/ParticleMatch", "ParticleMatch", 20);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Effects/Confetti", "Confetti", 4);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Extras/Bubble", "Bubble", 5);
      ObjectPool.GetInstance().RegisterObject(
        "Game/Extras/PowerupBubble", "PowerupBubble", 3);
      ObjectPool.GetInstance().RegisterObject(
        "Game/LevelButton", "LevelButton", 100);
    }

    /// <summary>
    /// tower, towerPieces and line are never assigned in this class; they hold only what other code
    /// passes to the setters.
    /// </summary>
    public GameObject GetTowerGameObject() {
      return tower;
    }

    public void SetTowerGameObject(GameObject go) {
      tower = go;
    }

    public GameObject GetTowerPiecesGameObject() {
      return towerPieces;
    }

    public void SetTowerPiecesGameObject(GameObject go) {
      towerPieces = go;
    }

    public GameObject GetPieceBaseGameObject() {
      return pieceBase;
    }

    public GameObject GetLineGameObject() {
      return line;
    }

    public void SetLineGameObject(GameObject go) {
      line = go;
    }

    public GameMode GetGameMode() {
      return gameMode;
    }

    private bool IsAppRated() {
      // Read from GameServices.DB with false as the default when the key is missing.
      return GameServices.DB.GetBool("isapprated", false);
    }

    public void SetAppRated() {
      GameServices.DB.SetBool("isapprated", true, true);
    }

    private bool IsAppRateWillReveal() {
      // True once the game index reaches APP_RATE_GAME_INDEX and the app is not marked rated;
      // Restart then skips the interstitial.
      return GameServices.AnalyticsReceiverProvider.GetGameIndex() >= Constants.Store.APP_RATE_GAME_INDEX && !IsAppRated();
    }

    /// <summary>
    /// Does nothing until GameServices.IsInit is true and only acts when pausing (true); a resume
    /// (false) changes nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
      if (GameServices.IsInit) {
        if (pauseStatus) {
          if (GameMode.SINGLE.Equals(gameMode)) {
            GameServices.TowerDataManager.SaveTowerData();
            GameServices.TowerDataManager.SaveRewardTowerData();

            GameServices.PowerupManager.SavePowerupData();
            GameServices.PowerupManager.SaveRewardPowerupData();
          } else if (GameMode.LEVEL.Equals(gameMode)) {
            GameServices.LevelDataManager.SaveLevelDatas();
          }
          #region REGISTER NOTIFICATIONS
          // Notifications are reset on pause once the game index is 1 or more.
          int gameIndex = ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>().GetGameIndex();
          if (gameIndex >= 1) {
            NotificationUtil.ResetNotifications();
          }
          #endregion
        }
      }
    }

    void OnApplicationQuit() {
      // Writes 0 to "gameindex" when the app quits before any Play and the index still reads -1.
      if (gameMode.Equals(GameMode.NONE) && GameServices.AnalyticsReceiverProvider.GetGameIndex() == -1) {
        GameServices.DB.SetInt("gameindex", 0, true);
      }

      // Same per-mode saves as on pause, so quitting mid-game keeps progress.
      if (GameMode.SINGLE.Equals(gameMode)) {
        GameServices.TowerDataManager.SaveTowerData();
        GameServices.TowerDataManager.SaveRewardTowerData();

        GameServices.PowerupManager.SavePowerupData();
        GameServices.PowerupManager.SaveRewardPowerupData();
      } else if (GameMode.LEVEL.Equals(gameMode)) {
        GameServices.LevelDataManager.SaveLevelDatas();
      }
    }
  }
}
