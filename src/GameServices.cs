/*
 * Boots the app framework and then fills the service locator. Initialize stores a callback, adds a
 * listener for the framework's init-complete event and starts GGApp; when that event arrives,
 * InitGGAppCallback registers the game's services, sets IsInit and runs the callback once. The
 * static properties look services up in the locator on every read, so the ones registered in
 * InitGGAppCallback are available only after it runs. DeleteDataFromDevice, handed to GGApp with
 * the config, hides cross-promo content and clears analytics data, the database and PlayerPrefs.
 */
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Core.EventSystem;
using BrataRen.Framework.Notification;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Advertising;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.AudioService;
using BrataRen.Framework.Services.CrossPromo;
using BrataRen.Framework.Services.DataPolicy;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.Notifications;
using BrataRen.Framework.Services.Store;
using BrataRen.Framework.Services.User;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Analytics;
using BrataRen.PaintTower.Notification;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameServices {
    /// <summary>
    /// Set true only at the end of InitGGAppCallback, after the whole service map is loaded, and
    /// never reset.
    /// </summary>
    public static bool IsInit { get; private set; }

    /// <summary>
    /// Held from Initialize until InitGGAppCallback runs and clears it; a second Initialize before
    /// then replaces it.
    /// </summary>
    private static Action callback;
    
    public static void Initialize(Action i_callback) {
        callback = i_callback;

        // The listener is added before GGApp.Init so it is already in place if Init dispatches the
        // completion event.
        EventDispatcher.AddEventListener("ggapp-init-complete",
            InitGGAppCallback, true);
        GGApp.Init(new GGAppConfig(Constants.AppConfig.APPLICATION_ID,
                OnABRegisterSuccess,
                OnABRegisterFail,
                OnABExitTest,
                OnABTestBootFlowCompleted,
                DeleteDataFromDevice), null);
    }

    /// <summary>
    /// Services load as one dictionary keyed by type, so each type maps to one instance, and the
    /// getters below resolve against these keys.
    /// </summary>
    public static void InitGGAppCallback(string i_eventType, Dictionary<string, object> i_payload) {
        // Init Services
        ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService> {
            { typeof(IAdvertising), InitAdProvider()},
            { typeof(AdManager), new AdManager() },
            { typeof(ICrossPromoService), new CrossPromoService() },
            { typeof(IAudio), new AudioProvider() },
            { typeof(ScoreManager), new ScoreManager() },
            { typeof(PowerupManager), new PowerupManager() },
            { typeof(TowerDataManager), new TowerDataManager() },
            { typeof(LevelDataManager), new LevelDataManager() },
            { typeof(TutorialManager), new TutorialManager() },
            { typeof(ThemeManager), new ThemeManager() },
            { typeof(StoreManager), InitStoreProvider() },
            { typeof(AnimationManager), new AnimationManager() },
            { typeof(AnalyticsReceiverProvider), new AnalyticsReceiverProvider() },
            { typeof(INotification), new NotificationProvider()},
        });

        // Runs after LoadServices because AdService reads the IAdvertising entry just registered;
        // Analytics is looked up in the locator at this point too.
        AdService.RegisterProvider(Analytics);

        NotificationUtil.ResetTimers();

        IsInit = true;

        // Invoked and then cleared, so a repeated init-complete event does not run it twice.
        if (callback != null) callback();
        callback = null;
    }

    private static IAdvertising InitAdProvider() {
        return new MoPubAdapter(MoPubAdConfig.IDs, "BANNER", true, null, null, MoPubAdConfig.TestMode);
    }

    /// <summary>
    /// Declared as StoreManager and registered under typeof(StoreManager), so the StoreManager
    /// property returns this adapter.
    /// </summary>
    private static StoreManager InitStoreProvider() {
        return new AndroidStoreAdapter();
    }

    /// <summary>
    /// Each property calls GetService on every read instead of caching the result.
    /// </summary>
    public static IPersistencyService DB { get { return ServiceLocator.Instance.GetService<IPersistencyService>(); } }
    public static IAudio Audio { get { return ServiceLocator.Instance.GetService<IAudio>(); } }
    public static IUserService UserService { get { return ServiceLocator.Instance.GetService<IUserService>(); } }
    public static IAnalyticsService Analytics { get { return ServiceLocator.Instance.GetService<IAnalyticsService>(); } }
    public static ScoreManager ScoreManager { get { return ServiceLocator.Instance.GetService<ScoreManager>(); } }
    public static StoreManager StoreManager { get { return ServiceLocator.Instance.GetService<StoreManager>(); } }
    public static TutorialManager TutorialManager { get { return ServiceLocator.Instance.GetService<TutorialManager>(); } }
    public static IAdvertising AdService { get { return ServiceLocator.Instance.GetService<IAdvertising>(); } }
    public static AdManager AdManager { get { return ServiceLocator.Instance.GetService<AdManager>(); } }
    public static PowerupManager PowerupManager { get { return ServiceLocator.Instance.GetService<PowerupManager>(); } }
    public static TowerDataManager TowerDataManager { get { return ServiceLocator.Instance.GetService<TowerDataManager>(); } }
    public static LevelDataManager LevelDataManager { get { return ServiceLocator.Instance.GetService<LevelDataManager>(); } }
    public static ThemeManager ThemeManager { get { return ServiceLocator.Instance.GetService<ThemeManager>(); } }
    public static AnimationManager AnimationManager { get { return ServiceLocator.Instance.GetService<AnimationManager>(); } }
    public static AnalyticsReceiverProvider AnalyticsReceiverProvider { get { return ServiceLocator.Instance.GetService<AnalyticsReceiverProvider>(); } }
    public static INotification NotificationManager { get { return ServiceLocator.Instance.GetService<INotification>(); } }
    
    public static bool IsGDPRResponded()
    {
        // True for any consent status other than NO_RESPONSE; needs an IGDPRClientService in the
        // locator.
        return GetGDPRClientService().GetConsentStatus() != ConsentStatus.NO_RESPONSE;
    }
    
    public static IGDPRClientService GetGDPRClientService()
    {
        return ServiceLocator.Instance.GetService<IGDPRClientService>();
    }

    public static ICrossPromoService CrossPromo { get { return ServiceLocator.Instance.GetService<ICrossPromoService>(); } }

    /// <summary>
    /// Cross-promo content is hidden and its downloaded creatives deleted before analytics, the
    /// database and PlayerPrefs are cleared; PlayerPrefs.Save then writes the emptied prefs to disk
    /// at once.
    /// </summary>
    private static void DeleteDataFromDevice() {
        CrossPromo.HideBannerCrossPromo();
        CrossPromo.HideInterstitialCrossPromo();
        CrossPromo.HideMenuItemCrossPromo();
        CrossPromo.DeleteDownloadedCrossPromoCreatives();
        Analytics.DestroyAnalyticsData();
        DB.DeleteAll();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    #region ABTest Callbacks

    /// <summary>
    /// Success and failure both call StartGame, so the outcome of registration does not change the
    /// path taken.
    /// </summary>
    static void OnABRegisterSuccess(ABTestInstanceData i_testInstanceData) {
        StartGame();
    }

    static void OnABRegisterFail(int i_errorCode, string i_errorMessage) {
        StartGame();
    }

    static void OnABExitTest(string i_testKey, string i_extraPayload = null) {
    }

    static void OnABTestBootFlowCompleted() {
    }
    #endregion

    static void StartGame() {
    }
}
