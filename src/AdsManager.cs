using System.Collections;
using UnityEngine;
using System;
using com.CYNORIX.GameManagerFramework.Base;

public class AdsManager : SingletonGameObject<AdsManager>
{
	private const string GADS_CONFIG_URL_ANDROID = "http://ads.example/Android/config_app.json";
    private const string ADS_CONFIG_URL = "http://config.example/ads/adsConfiguration_v2_test.json";
    private const float MAX_DOWNLOAD_TIME = 10.0f;
    private const int IPAD_BANNER_WIDTH = 728;
    private const int IPAD_BANNER_HEIGHT = 90;
    private const int IPHONE_BANNER_WIDTH = 320;
    private const int IPHONE_BANNER_HEIGHT = 50;
    private const string ADS_CONFIG_IPAD = "Ipad";
    private const string ADS_CONFIG_IPHONE = "Iphone";
    private const string ADS_CONFIG_ANDROID = "Android";

    private const float TIME_TO_MARK_ADLIB_LOADED = 30.0f; 
    private const float TIME_TO_MARK_VIDEO_AVAILABLE = 15.0f;

    public AdsConfigAsset localConfig;
	public bool parseOnStart = false;
	public bool parseOnResume = false;

    public AdsConfigItem currentConfig;

    [Debug]
    public LockModeEnum lockMode;

    [RedNull]
    public InternetChecker internetChecker;

    // ################ HIDDEN ADS ##################
    public bool adsActive = true;

    // ################ SPONSORPAY ################
    [RedNull]
    public SponsorPayManager sponsorPayManager;
    
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "UtilIOSPlugin_SetConnector")]
    private static extern void UtilIOSPlugin_SetConnector(string gameObjectName);
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint= "UtilIOSPlugin_GetDeviceScreenSize")]
    private static extern void UtilIOSPlugin_GetDeviceScreenSize(string closedMethod);

    // General
    private bool _ready = false;
    private bool _initializedFromServer = false;
    private bool _bannersActive = false;

    private float _timeLastInterstitial = 0.0f;
    private bool _shownOnSceneStartInsterstitial = false;

    private bool _forceDontUpdateBanners = false;

    private bool _videoRequestInProgress = false;
    private bool _videoInProgress = false;

    #region Delegates/Events
    public event Action OnBeforeShowAd;

    // Video events
    public event Action OnVideoNoInternetConexion;
    public event Action OnVideoAdsNotAvailable;
    public event Action OnVideoAdCompleted;
    public event Action OnVideoAdSkipped;
    #endregion


    protected virtual void Start()
    {
        LoadAdsConfig();

        if (localConfig == null)
        {
            Debug.LogWarning("[AdsManager] localConfig == NULL");
        }

        if (sponsorPayManager != null)
        {
            sponsorPayManager.OnVideoAvailable += HandleVideoAvailable;
            sponsorPayManager.OnVideoNotAvailable += HandleVideoNotAvailable;
            sponsorPayManager.OnVideoFinished += HandleVideoFinished;
            sponsorPayManager.OnVideoCancelled += HandleVideoCancelled;
            sponsorPayManager.OnInternalError += HandleInternalError;

        }

        Initialize();
    }

    protected override void OnDestroy()
    {
        if (sponsorPayManager != null)
        {
            sponsorPayManager.OnVideoAvailable -= HandleVideoAvailable;
            sponsorPayManager.OnVideoNotAvailable -= HandleVideoNotAvailable;
            sponsorPayManager.OnVideoFinished -= HandleVideoFinished;
            sponsorPayManager.OnVideoCancelled -= HandleVideoCancelled;
            sponsorPayManager.OnInternalError -= HandleInternalError;
        }

        currentConfig = null;

        if (internetChecker != null)
        {
            internetChecker.OnInternetCheckerDone -= InternetChecked;
        }

        if (SingletonGameObject<GUIControl>.exists)
        {
            SingletonGameObject<GUIControl>.Instance.OnVideoLoadingFinished -= HandleVideoLoadingFinished;
        }
    }

    protected virtual void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            // Solo si venimos de la pausa pedimos la publi
            if (parseOnResume || !_initializedFromServer)
            {
                GetConfigFromServer();
            }
        }
    }

    private void LoadAdsConfig()
    {
        #if UNITY_ANDROID && !UNITY_EDITOR
        GAdsLibManager.LoadAndroidAdsConfig(GADS_CONFIG_URL_ANDROID);
        StartCoroutine(_ForceAdsLibConfigLoadedTimer());
        #endif
    }

    public void OnAdManagerLoaded(string message)
    {
        Debug.Log("[AdsManager] AdManagerLoaded: " + message);
        adLibConfigLoaded = true;

        CacheInterstitial();
    }

    IEnumerator _ForceAdsLibConfigLoadedTimer()
    {
        yield return new WaitForSeconds(TIME_TO_MARK_ADLIB_LOADED);

        if (!adLibConfigLoaded)
        {
            Debug.LogWarning("[AdsManager] Force adLibConfigLoaded");
            adLibConfigLoaded = true;
        }
    }
      
    public override void Initialize()
    {
        if (!_ready)
        {
            localConfig.ImportFromLocalConfig();
            this.GetLocalConfig(true);
            this.GetConfigFromServer();

            this._ready = true;
        }
    }

    public virtual void Update()
    {
        if (_ready && adsActive)
        {
            if (this.currentConfig != null && this.GetAdsMode() == AdsMode.ALWAYS)
            {
                this._timeElapsed += Time.deltaTime;

                if (this._timeElapsed > this.GetTimeBetweenAds())
                {
                    this.ShowInterstitial();
                    this.ResetTimeElapsed();
                }
            }
        }
        
        if (_loadingVideo)
        {
            UpdateVideoLoading();
        }
    }

    public void GetConfigFromServer()
    {
        StartCoroutine("_GetConfigFromServer");
    }

    private IEnumerator _GetConfigFromServer()
    {
        string url = string.Format("{0}?NoCache={1}", ADS_CONFIG_URL, DateTime.Now.ToFileTime());
        string response = string.Empty;

        WWW www = new WWW(url);

        float elapsedTime = 0.0f;

        while (!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime > MAX_DOWNLOAD_TIME)
            {
                break;
            }
            yield return null;
        }

        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(string.Format("[AdsManager] {0}", Convert.ToString (www.error)));
        }
        else
        { 
            response = www.text;
        }
        www.Dispose();

        if (!string.IsNullOrEmpty(response))
        {
            if (localConfig.ImportFromJsonString(response))
            {
                _initializedFromServer = true;

                this.GetLocalConfig(true);
            }
        }
    }

	public void GetLocalConfig(bool forceRead=false)
	{
		if(this.currentConfig == null || forceRead)
        {
			string strDevice = string.Empty;
            string strAbType = string.Empty;

            #if UNITY_IPHONE
            strDevice = ADS_CONFIG_IPAD;

			#elif UNITY_ANDROID
            strDevice = ADS_CONFIG_ANDROID;

            #else
            strDevice = ADS_CONFIG_IPAD;
            #endif                       

            strAbType = strDevice + ABTestManager.GetABTypeSuffix();


            this.currentConfig = this.localConfig.GetAdsConfig(strAbType, true);
		}
	}
	
    // ################################################################################
    // ################################ INTERSTITIAL ##################################
    // ################################################################################

    #region StaticLock

    public void SetLockInfo(LockModeEnum _lockMode, LockTargetModeEnum _lockTargetMode)
    {
        lockMode = _lockMode;
        lockTargetMode = _lockTargetMode;
    }

    public void SetDefaultLockInfo()
    {
        lockMode = LockModeEnum.PURCHASE_LOCK;
        lockTargetMode = LockTargetModeEnum.ITEMS;
    }

    [Debug]
    public LockTargetModeEnum lockTargetMode = LockTargetModeEnum.ITEMS;

    #endregion

    private bool AreAdsActive()
    {   
        return (!adsActive || IsAdsPaymentDone()) ? false : true;
    }
    
    private bool IsAdsPaymentDone()
    {
        return SingletonGameObject<PaymentsManager>.Instance.AreAdsPurchased();
    }

    private string _currentScene = string.Empty;
    private bool _firstScene = true;

    #region Banners

    private bool AreBannersActive()
    {
        bool result = false;
        if (this.AreAdsActive() && currentConfig != null)
        {
            string scene = Application.loadedLevelName;

            // WARNING! Is not allowed banners in SplashScene nor in TitleScene nor in HomeCollectionScene nor Home Menu
            if (scene != ScenesDefinitions.SCENE_SPLASH &&
                scene != ScenesDefinitions.SCENE_HOMECOLLECTION && scene != ScenesDefinitions.MENU_HOME &&
                scene != ScenesDefinitions.SCENE_TITLE)
            {
                result = currentConfig.activateBanners;
            }
        }
        return result;
    }

    #endregion

    #region Interstitial


    private bool AreInterstitialActive()
    {
        bool result = false;

        if (lockTargetMode == LockTargetModeEnum.MAIN_MENU)
        {
            result = false;
        }
        else if ((this.AreAdsActive() && currentConfig != null) && !this._videoInProgress)
        {
            result = currentConfig.scenesWithIntersital.Contains(this._currentScene);
        }
        return result;
    }

    private AdsMode GetAdsMode()
    {
        AdsMode adsMode = AdsMode.ON_EVENTS;

        if (currentConfig != null)
        {
            adsMode = currentConfig.adsMode;
        }

        return adsMode;
    }

    private float GetTimeBeforeFirstAd()
    {
        float result = 0.0f;

        if(currentConfig != null)
        {
            if(lockMode == LockModeEnum.VIDEO_LOCK)
            {
                result = this.currentConfig.GetTimeBeforeFirstAdOnVideoLock(this._currentScene);
            }
            else
            {
                result = this.currentConfig.GetTimeBeforeFirstAd(this._currentScene);
            }
        }

        return result;
    }

    private float GetTimeBetweenAds()
    {
        float result = 0.0f;

        if (currentConfig != null)
        {
            if (lockMode == LockModeEnum.VIDEO_LOCK)
            {
                result = currentConfig.timeBetweenAdsVideoLock;
            }
            else
            {
                result = currentConfig.timeBetweenAds;
            }
        }
        return result;
    }

    [Debug]
    public float _timeElapsed = 0.0f;

    public void ResetTimeElapsed()
    {
        this._timeElapsed = 0.0f;
    }

    public void OnSceneStart(string scene)
    {
        this._currentScene = scene;

        if (this._firstScene)
        {
            this.CacheInterstitial();

            this._firstScene = false;
        }
        
        if (_ready)
        {
            this._forceDontUpdateBanners = false;

            SetBannersActive(this.AreBannersActive());

            CancelInvoke("ShowInterstitial");
            if (this.AreInterstitialActive())
            {
                float timeBeforeFirstAd = this.GetTimeBeforeFirstAd();

                if (this.GetAdsMode() == AdsMode.ON_EVENTS)
                {
                    this._shownOnSceneStartInsterstitial = false;

                    Invoke("ShowInterstitial", timeBeforeFirstAd);
                }
                else
                {
                    float adsTimeBetweenAds = this.GetTimeBetweenAds();

                    if(adsTimeBetweenAds - (this._timeElapsed) < timeBeforeFirstAd)
                    {
                        this._timeElapsed = adsTimeBetweenAds - timeBeforeFirstAd;
                    }
                }
            }            
        }
    }
    
    public void OnSceneEvent(string scene, int delay = 0, bool isEndOfScene = false)
    {
        Debug.Log(string.Format("[AdsManager] OnScene Event {0}", scene));

        this._currentScene = scene;

        if (_ready)
        {            
            if (lockMode == LockModeEnum.VIDEO_LOCK)
            {
                Debug.Log("[AdsManager] Won't show OnSceneEvent Interstitial because LockModeEnum.VIDEO_LOCK");
                return;
            }

            if (this.AreInterstitialActive() && lockMode != LockModeEnum.VIDEO_LOCK)
            {
                float adsTimeBetweenAds = this.GetTimeBetweenAds();

                if (this.GetAdsMode() == AdsMode.ON_EVENTS)
                {
                    if (!this._shownOnSceneStartInsterstitial || ((Time.realtimeSinceStartup - _timeLastInterstitial) > adsTimeBetweenAds))
                    {
                        this._forceDontUpdateBanners = isEndOfScene;

                        CancelInvoke("ShowInterstitial");
                        if (delay <= 0)
                        {
                            this.ShowInterstitial();
                        }
                        else
                        {
                            Invoke("ShowInterstitial", delay);
                        }
                    }
                }
            }

        }
    }

    private bool adLibConfigLoaded = false;

    private void CacheInterstitial()
    {
        if (!adLibConfigLoaded)
        {
            Debug.LogWarning("[AdsManager] AdsLib config not loaded when CacheInterstitial");
            return;
        }

        #if UNITY_IPHONE && !UNITY_EDITOR

        #elif UNITY_ANDROID && !UNITY_EDITOR		
        
		if(!GAdsLibManager.IsInterstitialCached())
		{			
			GAdsLibManager.CacheInterstitial();
			
			Debug.Log("[AdsManager] CacheInterstitial");
		}
		
        #endif	
    }
    
    private void ShowInterstitial()
    {
        if (!adLibConfigLoaded)
        {
            Debug.LogWarning("[AdsManager] AdsLib config not loaded when ShowInterstitial");
            return;
        }

        if (!AreAdsActive() || !AreInterstitialActive())
        {
            return;
        }

        #if UNITY_IPHONE && !UNITY_EDITOR
        #elif UNITY_ANDROID && !UNITY_EDITOR
			
		if(GAdsLibManager.IsInterstitialCached())
		{
			if ( OnBeforeShowAd != null )
			{
				OnBeforeShowAd();
			}
			
			AnalyticsManager.GetInstance().TrackShowInterstitial();
			
            this._shownOnSceneStartInsterstitial = true;
            this._timeLastInterstitial = Time.realtimeSinceStartup;

			GAdsLibManager.ShowCachedInterstitial();
			
			Debug.Log("[AdsManager] Show Interstitial");
		}
		else
        {
            Debug.Log("[AdsManager] No Intersititial cached!!");


        }
			
		this.CacheInterstitial();

        #endif
    }
	
    #endregion

    // ################################################################################
    // #################################### BANNERS ###################################
    // ################################################################################

    #region Banners
    public void ReloadBanners()
    {
        Debug.Log("[AdsManager] Reload Banners");

        SetBannersActive(false);

        if (AreBannersActive())
        {
            SetBannersActive(true);
        }
    }

    public void SetBannersActive(bool active)
    {
        Debug.Log(string.Format("[AdsManager] SetBannersActive {0}", active.ToString()));

        #if UNITY_IPHONE && !UNITY_EDITOR
        #elif UNITY_ANDROID && !UNITY_EDITOR


		if(active)
		{			
			if(this._bannersActive)
			{
				Debug.Log("[AdsManager] Nothing done because _bannersActive == True");

				return;
			}

				GAdsLibManager.StartServingAds( GAdsLibManager.AdPosition.Bottom, GAdsLibManager.AdSize.Android);
				this._bannersActive = true;
		}
		else
		{
			if(!this._bannersActive)
			{
				Debug.Log ("[AdsManager] Nothing done because _bannersActive == False");
				
				// Si no estaban activos no hacemos nada
				return;
			}

			GAdsLibManager.StopServingAds();
			this._bannersActive = false;
		}

        #endif		
    }
    #endregion

    #region Video

    public bool IsVideoAvailable()
    {
        if (sponsorPayManager == null)
        {
            return false;
        }

        return sponsorPayManager.IsVideoAvailable;
    }

    public bool GiveRewardWhenVideoNotAvaliable()
    {
        if (currentConfig == null)
        {
            return false;
        }

        return currentConfig.rewardAfterVideoNotAvailable;
    }

    private bool _loadingVideo = false;
    private float _loadingVideoTime = 0.0f; 

    private bool _videoAvailable = false;

    private bool _playingVideo = false;
    
    private void RequestVideo()
    {
        if (sponsorPayManager != null && !_videoRequestInProgress)
        {
            sponsorPayManager.RequestVideo();

            _videoRequestInProgress = true;
        }
    }

    public void PlayVideo()
    {
        if (currentConfig == null)
        {
            Debug.LogWarning("[AdsManager] Wrong configuration. Empty current config");
            return;
        }

        if (_playingVideo)
        {
            Debug.LogWarning("[AdsManager] already playing video");
            return;
        }

        _playingVideo = true;
        _sentNotAvaliableError = false;

        if (sponsorPayManager == null)
        {
            _playingVideo = false;
            HandleVideoNotAvailable();
            return;
        }

        if (sponsorPayManager.IsVideoAvailable)
        {
            ShowVideo();
            _playingVideo = false;
        }
        else
        {
            PlayVideoLoading();
            
            if (currentConfig.rewardAfterVideoNotAvailable)
            {
                internetChecker.OnInternetCheckerDone += InternetChecked;
                internetChecker.StartChecking();
            }
            else
            {
                // _RequestAndShowVideo at the end should set this flag on 'false'
                StartCoroutine(_RequestAndShowVideo());
            }
        }
    }

    private void ShowVideo()
    {
        if (sponsorPayManager == null || !sponsorPayManager.IsVideoAvailable)
        {
            return;
        }

        CancelInvoke("ShowInterstitial");

        if ( OnBeforeShowAd != null )
        {
            OnBeforeShowAd();
        }
        
        sponsorPayManager.PlayVideo();
        _videoInProgress = true;
    }
    
    private void InternetChecked(bool hasInternet)
    {
        internetChecker.OnInternetCheckerDone -= InternetChecked;

        if (hasInternet)
        {
             // _RequestAndShowVideo at the end should set this flag on 'false'
            StartCoroutine(_RequestAndShowVideo());
        }
        else
        {   
            // _StopVideoLoadingFailInternet at the end should set this flag on 'false'
            StartCoroutine(_StopVideoLoadingFailInternet());
        }
    }

    private bool _videoLoadingShowing = false;

    private IEnumerator _RequestAndShowVideo()
    {
        if (sponsorPayManager != null && !_videoRequestInProgress)
        {
            RequestVideo();

            _videoAvailable = false;

            yield return new WaitForEndOfFrame();
            while (_loadingVideo)
            {
                yield return new WaitForEndOfFrame();
            }
            
            StopVideoLoading();
            
            while (_videoLoadingShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            
            if (_videoAvailable)
            {
                ShowVideo();
            }
            else
            {
                HandleVideoNotAvailable();
            }

            _playingVideo = false;
        }
        else
        {
            _playingVideo = false;
        }
    }

    private IEnumerator _StopVideoLoadingFailInternet()
    {
        StopVideoLoading();
        
        yield return new WaitForEndOfFrame();
        while (_videoLoadingShowing)
        {
            yield return new WaitForEndOfFrame();
        }

        HandleVideoInternetFail();

        _playingVideo = false;
    }

    #region Video Events Handlers

    private void HandleVideoAvailable ()
    {
    }

    private void HandleVideoInternetFail ()
    {
		_videoInProgress = false;
		if ( OnVideoNoInternetConexion != null )
        {
			OnVideoNoInternetConexion();
        }

        _videoRequestInProgress = false;
        _loadingVideo = false;
    }

    private bool _sentNotAvaliableError = false;

    private void HandleVideoNotAvailable ()
    {
		_videoInProgress = false;
		if ( !_sentNotAvaliableError ) 
		{
			if ( OnVideoAdsNotAvailable != null )
			{
				OnVideoAdsNotAvailable();
				
				_sentNotAvaliableError = true;
			}
		}
        
        _videoRequestInProgress = false;
        _loadingVideo = false;
    }

    private void HandleVideoFinished()
    {
		_videoInProgress = false;
        _videoRequestInProgress = false;

        ResetTimeElapsed();

		if ( OnVideoAdCompleted != null )
        {
			OnVideoAdCompleted();
        }
        
        DisableSystemUI.DisableNavUI();
        ReloadBanners();
    }

    private void HandleVideoCancelled()
    {
		_videoInProgress = false;
        _videoRequestInProgress = false;

		if ( OnVideoAdSkipped != null )
        {
			OnVideoAdSkipped();
        }

        DisableSystemUI.DisableNavUI();
        ReloadBanners();
    }

    private void HandleInternalError()
    {
		_videoInProgress = false;
        _videoRequestInProgress = false;
        _loadingVideo = false;

		if ( !_sentNotAvaliableError ) 
		{
			if ( OnVideoAdsNotAvailable != null )
			{
				OnVideoAdsNotAvailable();
				
				_sentNotAvaliableError = true;
			}
		}
	}
    #endregion

    private void PlayVideoLoading()
    {
        ShowVideoLoading();

        _loadingVideoTime = 0.0f;
        _loadingVideo = true;
    }

    private void StopVideoLoading()
    {
        HideVideoLoading();

        // _RequestAndShowVideo is the only one that set this flag to false other than itself
        _loadingVideo = false;
    }
    
    private void ShowVideoLoading()
    {
        _videoLoadingShowing = true;

        SingletonGameObject<GUIControl>.Instance.OpenVideoLoading();
    }
    
    private void HideVideoLoading()
    {
        SingletonGameObject<GUIControl>.Instance.OnVideoLoadingFinished -= HandleVideoLoadingFinished;
        SingletonGameObject<GUIControl>.Instance.OnVideoLoadingFinished += HandleVideoLoadingFinished;
        SingletonGameObject<GUIControl>.Instance.CloseVideoLoading();
    }

    // WARNING! This method is subscribed to GUIControl.OnVideoLoadingFinished,
    // but there are notifications that call this method that are part of other flows, so we need to minimise the scope of this method by using flags
    // and while we are sure that we ONLY need this flag to support 2 different flows, we should be able to distinguish this two flows
    private void HandleVideoLoadingFinished()
    {
        _videoLoadingShowing = false;
    }

    private void UpdateVideoLoading()
    {
        _loadingVideoTime += Time.deltaTime;

        if(_loadingVideoTime > TIME_TO_MARK_VIDEO_AVAILABLE)
        {
            Debug.LogWarning("[AdsManager] UpdateVideoLoading. TIMEOUT");

            AnalyticsManager.GetInstance().TrackNavigationTimeoutInInterstitialVideo();

            // _RequestAndShowVideo at the end must set this flag on 'false'
            _loadingVideo = false;
            // _RequestAndShowVideo at the end must must check this flag before showing any video even it this is 'true'
            _videoAvailable = false;
        }
        else if (sponsorPayManager.IsVideoAvailable)
        {
            // _RequestAndShowVideo at the end must must check this flag before showing any video even it this is 'true'
            _loadingVideo = false;
            // _RequestAndShowVideo at the end must set this flag on 'true'
            _videoAvailable = true;
        }
    }
    #endregion    
}
