/*
 * Runs cross-promo for the game. It fetches a remote campaign list, keeps creative files on disk
 * in step with it, and picks random entries to show through the CrossPromoPanel singleton. Awake
 * requests the remote config and Start loads the persisted local list, falling back to context
 * defaults; readyToSync gates SyncLocalAndRemoteCreatives until one of these has supplied data. A
 * sync deletes stale files, queues missing creatives and downloads them one at a time, each
 * completion starting the next. It then persists the remote list as the new local one.
 * Interstitials are limited by a cooldown taken from context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrataRen.Framework.Context;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;
using Newtonsoft.Json;
using UnityEngine;
using File = System.IO.File;

namespace BrataRen.Framework.Services.CrossPromo
{
    public class CrossPromoService : AbstractService, ICrossPromoService
    {
        public delegate void GetConfigErrorCallback(int i_errorCode, string i_errorMessage);
        public delegate void DownloadErrorCallback(int i_errorCode, string i_errorMessage);

        /// <summary>
        /// The display filters and the deletion check read localCrossPromoData.
        /// remoteCrossPromoData holds the latest server or default list and becomes the new local
        /// list on sync.
        /// </summary>
        private CrossPromoUserData crossPromoUserData;
        private ICrossPromoAPIAdapter adapter;

        [ServiceDependency (typeof(IPersistencyService))]
        private readonly IPersistencyService persistenceService;

        [ServiceDependency (typeof(IUserService))]
        private readonly IUserService userService;

        [ServiceDependency (typeof(IAnalyticsService))]
        private readonly IAnalyticsService analyticsService;

        /// <summary>
        /// Both handlers may be null, since the parameterless constructor leaves them unset, so
        /// each one is checked before it is invoked.
        /// </summary>
        private readonly GetConfigErrorCallback onGetConfigErrorExternalHandler;
        private readonly DownloadErrorCallback onDownloadErrorExternalHandler;

        private bool isTablet;
        /// <summary>
        /// Set true by a successful config response, or by Start when no persisted config exists.
        /// Cleared by any config error.
        /// </summary>
        private bool readyToSync;
        private int interstitialCooldownTimeInMinutes;
        /// <summary>
        /// The UTC time of the last interstitial shown. Start backdates it so the first request is
        /// not blocked.
        /// </summary>
        private DateTime cooldownStartTime;

        /// <summary>
        /// Pending downloads. Each completed request, success or failure, takes the next item.
        /// </summary>
        private Queue<CrossPromoData> crossPromoDataToDownload;

        public CrossPromoService() : base (null)
        {
        }

        public CrossPromoService (GetConfigErrorCallback i_onGetConfigErrorCallback, DownloadErrorCallback i_onDownloadErrorCallback) :
            base (null)
        {
            onGetConfigErrorExternalHandler = i_onGetConfigErrorCallback;
            onDownloadErrorExternalHandler = i_onDownloadErrorCallback;
        }

        //--------------------------------------------------------------------------------------------------------------
        #region Service Life-Cycle

        //--------------------------------------------------------------------------------------------------------------

        public void Awake()
        {
            readyToSync = false;
            crossPromoDataToDownload = new Queue<CrossPromoData>();
            logger = GGLogger.GetLogWriter(typeof(CrossPromoService), false);
            adapter = new CrossPromoAPIAdapter();
            crossPromoUserData = new CrossPromoUserData
            {
                localCrossPromoData = new List<CrossPromoData>(),
                remoteCrossPromoData = new List<CrossPromoData>()
            };
            // Issued before Start has loaded any local data. setCrossPromoDataFromContext checks
            // readyToSync, so defaults are not added to a remote list that has already arrived.
            callGetConfig();
        }

        public void Start()
        {
            // Must run before the backdating below, which reads interstitialCooldownTimeInMinutes.
            // If the context lacks the key, the cooldown stays 0 and the check passes for any
            // non-negative elapsed time.
            setInterstitialCooldownTimeFromContext();
            initTabletDetection();
            readLocalCrossPromoData();
            // Example: with a 10-minute cooldown, the start time becomes now minus 10 minutes, so
            // at least 10 minutes have already elapsed and the first interstitial may show.
            cooldownStartTime = DateTime.UtcNow.AddMinutes(-interstitialCooldownTimeInMinutes);
        }
        
        public void Destroy()
        {
            adapter = null;
        }

        #endregion

        public bool SyncLocalAndRemoteCreatives()
        {
            // Returns false without touching any files when there is no persistence service or no
            // config has been accepted yet.
            if (persistenceService == null || !readyToSync)
            {
                return false;
            }
            // Deleting first compares against the old local list, before that list is replaced at
            // the end of this method.
            deleteUnusedLocalCreatives();
            enqueueRemoteCreativesToDownload();
            // Starts only the first download; the handlers start the rest. This returns before any
            // file is written, so the list is persisted ahead of the downloads.
            dequeueAndDownloadRemoteCreative();
            
            // update local CP data
            string jsonLocalRemote = JsonConvert.SerializeObject (crossPromoUserData.remoteCrossPromoData, Formatting.Indented);
            persistenceService.SetString(CrossPromoServiceConsts.PERSISTENCY__CROSS_PROMO_CONFIG, jsonLocalRemote, true);
            // Reading the JSON back gives the local list fresh instances, so the two lists no
            // longer share entry objects.
            crossPromoUserData.localCrossPromoData = JsonConvert.DeserializeObject<List<CrossPromoData>> (jsonLocalRemote);
            logger.Info (string.Format ("Cross Promo data is persisted read [{0}]", jsonLocalRemote));     
            return true;
        }

        public bool ShowBannerCrossPromo (BannerPosition i_bannerPosition = BannerPosition.Top)
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return false;
            }
            CrossPromoData cpData = getRandomCrossPromoData(CrossPromoType.Banner);

            if (cpData == null)
            {
                logger.Warning(string.Format("There is no creative for requested type: Banner"));
                return false;
            }

            // sendCrossPromoEvent is passed to the panel as its event callback.
            CrossPromoPanel.Instance.ShowBannerCrossPromo(cpData, sendCrossPromoEvent, isTablet, i_bannerPosition);
            return true;
        }

        public void HideBannerCrossPromo()
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return;
            }

            CrossPromoPanel.Instance.HideBannerCrossPromo();
        }

        public bool ShowInterstitialCrossPromo()
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return false;
            }

            var timeSpan = DateTime.UtcNow - cooldownStartTime;
            // Example: with a 5-minute cooldown, a request 3 minutes after the last show sees 3 <
            // 5 and returns false. At 5 minutes or more it goes on.
            if (timeSpan.TotalMinutes < interstitialCooldownTimeInMinutes)
            {
                logger.Info("Time passed since cooldown start : " + timeSpan);
                return false;
            }

            CrossPromoData cpData = getRandomCrossPromoData(CrossPromoType.Interstitial);

            if (cpData == null)
            {
                logger.Warning(string.Format("There is no creative for requested type: Interstitial"));
                return false;
            }

            CrossPromoPanel.Instance.ShowInterstitialCrossPromo(cpData, sendCrossPromoEvent);
            // The cooldown restarts only when an interstitial is actually handed to the panel, not
            // on a refused or empty request.
            cooldownStartTime = DateTime.UtcNow;
            return true;
        }

        public void HideInterstitialCrossPromo()
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return;
            }

            CrossPromoPanel.Instance.HideInterstitialCrossPromo();
        }

        public bool ShowMenuItemCrossPromo()
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return false;
            }

            // Entries are drawn from the Interstitial type, so banner width filtering does not
            // apply. This path neither checks nor restarts the interstitial cooldown.
            CrossPromoData cpData = getRandomCrossPromoData(CrossPromoType.Interstitial);

            if (cpData == null)
            {
                logger.Warning(string.Format("There is no creative for requested type: Menu_Item"));
                return false;
            }

            CrossPromoPanel.Instance.ShowMenuItemCrossPromo(cpData, sendCrossPromoEvent);
            return true;
        }

        public void HideMenuItemCrossPromo()
        {
            if (CrossPromoPanel.Instance == null)
            {
                logger.Critical ("Put CrossPromoPanel prefab under UI Canvas of the game");
                return;
            }

            CrossPromoPanel.Instance.HideMenuItemCrossPromo();
        }

        /// <summary>
        /// Deletes the file for every local entry, whether or not the remote list still holds it.
        /// The local list itself is left unchanged. A FileNotFoundException is logged and rethrown,
        /// which stops the loop at that entry.
        /// </summary>
        public void DeleteDownloadedCrossPromoCreatives()
        {
            for (int i = 0; i < crossPromoUserData.localCrossPromoData.Count; i++)
            {
                CrossPromoData cpData = crossPromoUserData.localCrossPromoData[i];
                string creativePath = BrataRen.CrossPromo.CrossPromoUtil.GetCreativePath (cpData.campaignId, cpData.creativeId, cpData.creativeUrl);
                try
                {
                    File.Delete(creativePath);
                }
                catch (FileNotFoundException ioex)
                {
                    logger.Info("Delete CrossPromo Creative returned ERROR. [" + ioex.Message + "] for: " +
                                ioex.FileName);
                    throw;
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        #region API Calls

        //--------------------------------------------------------------------------------------------------------------

        private void callGetConfig()
        {
            adapter.GetCrossPromoConfig(getConfigSuccessHandler, getConfigErrorHandler);
        }

        private void getConfigSuccessHandler(GetConfigResponse i_response, string i_rawMessage)
        {
            logger.Info("Get CrossPromo Config API call returned SUCCESS. [" + i_rawMessage + "]");
            // All three checks must pass. Otherwise the remote list and readyToSync keep their
            // current values; for example, a null list changes nothing.
            if (i_response != null && i_response.ResponseStatus == CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__SUCCESS && i_response.remoteCrossPromoData != null)
            {
                // The received list replaces any context defaults that were put into the remote
                // list.
                crossPromoUserData.remoteCrossPromoData = i_response.remoteCrossPromoData;
                readyToSync = true;
            }
        }

        private void getConfigErrorHandler(ErrorResponse i_response, string i_rawMessage)
        {
            logger.Info("Get CrossPromo Config API call returned ERROR. [" + i_rawMessage + "]");
            if (onGetConfigErrorExternalHandler != null)
            {
                // i_response is never null here, because the adapter builds an ErrorResponse on
                // every error path before calling this handler.
                onGetConfigErrorExternalHandler.Invoke(i_response.ErrorCode, i_response.ErrorMessage);    
            }
            // SyncLocalAndRemoteCreatives refuses to run while this stays false.
            readyToSync = false;
        }

        private void callDownloadCreative(CrossPromoData i_crossPromoData)
        {
            // The argument order follows the DownloadCreativeRequest constructor, which takes the
            // campaign name last.
            DownloadCreativeRequest request = new DownloadCreativeRequest(i_crossPromoData.type, i_crossPromoData.appTitle, i_crossPromoData.campaignId, i_crossPromoData.creativeUrl, i_crossPromoData.creativeId, i_crossPromoData.campaignName);
            adapter.DownloadCrossPromoCreative(request, getDownloadCreativeSuccessHandler, getDownloadCreativeErrorHandler);
        }

        /// <summary>
        /// The next download starts whether or not the response passes the checks here and its
        /// write succeeds, so the rest of the queue is not stalled.
        /// </summary>
        private void getDownloadCreativeSuccessHandler(DownloadCreativeResponse i_response, byte[] i_rawMessage)
        {
            logger.Info("Download CrossPromo Creative API call returned SUCCESS. [" + i_rawMessage + "]");
            try
            {
                // i_rawMessage is non-null here because the adapter reports a null body as an
                // error. An empty body passes the adapter but is not written.
                if (i_response != null && i_response.ResponseStatus == CrossPromoServiceConsts.API.PAYLOAD_KEY__RESPONSE_STATUS__SUCCESS && i_response.CreativePath != null && i_rawMessage.Length > 0)
                {
                    File.WriteAllBytes(i_response.CreativePath, i_rawMessage);
                }
            }
            finally
            {
                dequeueAndDownloadRemoteCreative();
            }
        }

        private void getDownloadCreativeErrorHandler(ErrorResponse i_response, string i_rawMessage)
        {
            logger.Info("Download CrossPromo Creative API call returned ERROR. [" + i_rawMessage + "]");
            if (onDownloadErrorExternalHandler != null)
            {
                onDownloadErrorExternalHandler.Invoke(i_response.ErrorCode, i_response.ErrorMessage);    
            }
            // The queue also advances after a failure, so one bad creative does not stop the rest.
            // The failed entry is not queued again.
            dequeueAndDownloadRemoteCreative();
        }

        private void dequeueAndDownloadRemoteCreative()
        {
            // An empty queue ends the chain of downloads until the next sync refills it.
            if (crossPromoDataToDownload.Count > 0)
            {
                callDownloadCreative(crossPromoDataToDownload.Dequeue());
            }
        }

        #endregion

        internal void setCooldownStartTime (DateTime i_dateTime)
        {
            cooldownStartTime = i_dateTime;
        }

        private void setInterstitialCooldownTimeFromContext()
        {
            BrataRen.Framework.Context.Context ctx = BrataRen.Framework.Context.Context.GetInstance();
            if (!ctx.ContainsData(CrossPromoServiceConsts.Context.NAME,
                    CrossPromoServiceConsts.Context.KEY__INTERSTITIAL_COOLDOWN_TIME_IN_MINUTES))
            {
                logger.Warning(string.Format("Context has not been initialised with cooldown time for interstitial"));
                return;
            }
            // The stored value must be a boxed int; unboxing throws for any other type. Negative
            // values are clamped to 0.
            interstitialCooldownTimeInMinutes = (int) ctx.GetData (CrossPromoServiceConsts.Context.NAME,
                CrossPromoServiceConsts.Context.KEY__INTERSTITIAL_COOLDOWN_TIME_IN_MINUTES);
            if (interstitialCooldownTimeInMinutes < 0)
            {
                interstitialCooldownTimeInMinutes = 0;
            }
        }

        private void initTabletDetection()
        {
            isTablet = BrataRen.CrossPromo.CrossPromoUtil.IsTablet();
        }

        /// <summary>
        /// A persisted string takes priority over context defaults. Only when none is stored are
        /// defaults loaded and readyToSync set, so a sync can then run without any server response.
        /// </summary>
        private void readLocalCrossPromoData()
        {
            // default CP data
            string persistedConfig = null;
            if (persistenceService != null)
            {
                persistedConfig = persistenceService.GetString (CrossPromoServiceConsts.PERSISTENCY__CROSS_PROMO_CONFIG, null);
            }
            if (!string.IsNullOrEmpty (persistedConfig))
            {
                // Replaces the empty local list created in Awake with the persisted entries.
                crossPromoUserData.localCrossPromoData = JsonConvert.DeserializeObject<List<CrossPromoData>> (persistedConfig);
                logger.Info ("Local persisted Cross Promo data read [" + persistedConfig + "]");
            }
            else
            {
                logger.Info ("Local persisted Cross Promo data can't be read, try to fill with data from context");
                setCrossPromoDataFromContext();
                readyToSync = true;
            }
        }

        private void setCrossPromoDataFromContext()
        {
            BrataRen.Framework.Context.Context ctx = BrataRen.Framework.Context.Context.GetInstance();
            if (!ctx.ContainsData(CrossPromoServiceConsts.Context.NAME,
                    CrossPromoServiceConsts.Context.KEY__DEFAULT_CROSS_PROMO_DATA_LIST))
            {
                logger.Warning(string.Format("Context has not been initialised with data"));
                return;
            }
            // The context value must already be a List<CrossPromoData>. Any other type becomes
            // null through as and is logged as critical.
            List<CrossPromoData> cpDataList =
                ctx.GetData(
                        CrossPromoServiceConsts.Context.NAME,
                        CrossPromoServiceConsts.Context.KEY__DEFAULT_CROSS_PROMO_DATA_LIST)
                    as
                    List<CrossPromoData>;
            if (cpDataList == null)
            {
                logger.Critical(string.Format("Context has not been initialised with correct fromat of data"));
                return;
            }
            for (int i = 0; i < cpDataList.Count; i++)
            {
                // The same instances go into both lists, so the sync that follows finds them all
                // as still in use. A remote list that already arrived is left as received.
                if (!readyToSync)
                {
                    crossPromoUserData.remoteCrossPromoData.Add(cpDataList[i]);
                }
                crossPromoUserData.localCrossPromoData.Add(cpDataList[i]);
            }
        }

        /// <summary>
        /// Contains uses CrossPromoData.Equals, which ignores campaignName, so a rename alone keeps
        /// the file. A rethrown FileNotFoundException aborts the rest of the sync.
        /// </summary>
        private void deleteUnusedLocalCreatives()
        {
            for (int i = 0; i < crossPromoUserData.localCrossPromoData.Count; i++)
            {
                CrossPromoData cpData = crossPromoUserData.localCrossPromoData[i];
                if (!crossPromoUserData.remoteCrossPromoData.Contains(cpData))
                {
                    string creativePath = BrataRen.CrossPromo.CrossPromoUtil.GetCreativePath (cpData.campaignId, cpData.creativeId, cpData.creativeUrl);
                    try
                    {
                        File.Delete(creativePath);
                    }
                    catch (FileNotFoundException ioex)
                    {
                        logger.Info("Delete CrossPromo Creative returned ERROR. [" + ioex.Message + "] for: " +
                                    ioex.FileName);
                        throw;
                    }
                }
            }
        }

        private void enqueueRemoteCreativesToDownload()
        {
            for (int i = 0; i < crossPromoUserData.remoteCrossPromoData.Count; i++)
            {
                CrossPromoData cpData = crossPromoUserData.remoteCrossPromoData[i];
                // An entry is queued only when neither a downloaded file nor a bundled resource
                // exists for it, so creatives shipped with the app are not downloaded.
                if (!BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeExist (cpData.campaignId, cpData.creativeId, cpData.creativeUrl) &&
                    !BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeResourceExist (cpData.creativeUrl))
                {
                    crossPromoDataToDownload.Enqueue(cpData);
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        #region Filter

        //--------------------------------------------------------------------------------------------------------------

        private CrossPromoData getRandomCrossPromoData (CrossPromoType i_crossPromoType)
        {
            // Video creatives are preferred; images are considered only when no video entry
            // qualifies.
            CrossPromoData cpData = getRandomCrossPromoDataWithVideoCreative(i_crossPromoType);
            if (cpData == null)
            {
                cpData = getRandomCrossPromoDataWithImageCreative(i_crossPromoType);
            }
            return cpData;
        }

        private CrossPromoData getRandomCrossPromoDataWithVideoCreative (CrossPromoType i_crossPromoType)
        {
            List<CrossPromoData> filteredCrossPromoData = new List<CrossPromoData> ();
            for (int i = 0; i < crossPromoUserData.localCrossPromoData.Count; i++)
            {
                CrossPromoData cpData = crossPromoUserData.localCrossPromoData[i];
                if (cpData.type.Equals (i_crossPromoType)
                    &&
                    CreativeType.Video.Equals (BrataRen.CrossPromo.CrossPromoUtil.GetCreativeType (cpData.creativeUrl))
                    &&
                    (BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeExist (cpData.campaignId, cpData.creativeId, cpData.creativeUrl) ||
                     BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeResourceExist (cpData.creativeUrl)))
                {
                    if (i_crossPromoType.Equals (CrossPromoType.Banner))
                    {
                        Texture2D creative = BrataRen.CrossPromo.CrossPromoUtil.LoadTexture (cpData.campaignId, cpData.creativeId,
                            cpData.creativeUrl);

                        // Since && binds tighter than ||, a tablet needs a width of at least 500
                        // and a phone at most 500, so a width of exactly 500 qualifies on both.
                        if (isTablet && creative.width < 500 || !isTablet && creative.width > 500)
                        {
                            continue;
                        }
                    }
                    filteredCrossPromoData.Add(cpData);
                }
            }

            if (filteredCrossPromoData.Count == 0)
            {
                return null;
            }

            System.Random random = new System.Random();
            // The upper bound of Next is exclusive, so every index from 0 to Count-1 can be
            // picked.
            int randIndex = random.Next (0, filteredCrossPromoData.Count);
            return filteredCrossPromoData[randIndex];
        }

        /// <summary>
        /// Applies the same filter and random pick as the video variant, but for the Image creative
        /// type.
        /// </summary>
        private CrossPromoData getRandomCrossPromoDataWithImageCreative (CrossPromoType i_crossPromoType)
        {
            List<CrossPromoData> filteredCrossPromoData = new List<CrossPromoData> ();
            for (int i = 0; i < crossPromoUserData.localCrossPromoData.Count; i++)
            {
                CrossPromoData cpData = crossPromoUserData.localCrossPromoData[i];
                if (cpData.type.Equals (i_crossPromoType)
                    &&
                    CreativeType.Image.Equals (BrataRen.CrossPromo.CrossPromoUtil.GetCreativeType (cpData.creativeUrl))
                    &&
                    (BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeExist (cpData.campaignId, cpData.creativeId, cpData.creativeUrl) ||
                     BrataRen.CrossPromo.CrossPromoUtil.DoesCreativeResourceExist (cpData.creativeUrl)))
                {
                    if (i_crossPromoType.Equals (CrossPromoType.Banner))
                    {
                        Texture2D creative = BrataRen.CrossPromo.CrossPromoUtil.LoadTexture (cpData.campaignId, cpData.creativeId,
                            cpData.creativeUrl);

                        if (isTablet && creative.width < 500 || !isTablet && creative.width > 500)
                        {
                            continue;
                        }
                    }
                    filteredCrossPromoData.Add(cpData);
                }
            }

            if (filteredCrossPromoData.Count == 0)
            {
                return null;
            }

            System.Random random = new System.Random();
            int randIndex = random.Next (0, filteredCrossPromoData.Count);
            return filteredCrossPromoData[randIndex];
        }

        #endregion
        
        /// <summary>
        /// Writes a debug log and sends nothing to analyticsService.
        /// </summary>
        private void sendCrossPromoEvent (CrossPromoData i_cpData, string i_action)
        {            
            logger.Debug ("Cross promo event disabled for now.");
        }
    }
}
