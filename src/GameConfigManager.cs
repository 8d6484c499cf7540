/*
 * Unity component that downloads the game config JSON from a fixed URL and parses it into the
 * linked GameConfigAsset. Start calls Initialize, which runs once, optionally imports the bundled
 * local JSON first, then starts the download coroutine. The download callback parses the response
 * and raises OnGetConfigFromServer whether or not the download failed. _initializedFromServer
 * becomes true only when a response read from the server parses, so until then each resume from
 * pause triggers another download.
 */
using UnityEngine;

using System.Collections;

public class GameConfigManager : GameConfigManagerBase
{
    #region Constants

    private const float MAX_DOWNLOAD_TIME = 10f;

	#endregion

	#region Serialized Properties

	public GameConfigAsset localConfig;
	public bool parseOnStart = false;
    public bool parseOnResume = false;
	
	#endregion

	#region Publics

	[Debug] public float _timeElapsed;

	#endregion

    #region States

    private bool _ready = false;
    private bool _initializedFromServer = false;

    #endregion

    
    #region Events

	public delegate void OnGetConfigFromServerDelegate();
	public event OnGetConfigFromServerDelegate OnGetConfigFromServer;
	
	#endregion
		
    #region Monobehaviour Flow

    protected virtual void Start()
	{
		if (localConfig == null)
		{
			Debug.LogWarning("[GameConfigManager] localConfig == NULL");
		}

        Initialize();
	}
    protected virtual void OnDestroy(){

    }

    protected virtual void OnApplicationPause( bool isPause  )
    {
        if (!isPause)
        {
			// A resume refetches when parseOnResume is set or no server response has parsed yet.
			if(parseOnResume || !_initializedFromServer)
            {
                GetConfigFromServer();
            }
        }
    }

    #endregion

    #region Protected Methods

    protected virtual void Initialize()
	{
        if (!_ready)
        {
			if(parseOnStart){
				localConfig.ImportFromLocalConfig();
			}

            GetConfigFromServer();
            _ready = true;
        }
    }

	protected virtual void GetConfigFromServer() 
	{
		StartCoroutine("_GetConfigFromServer");
	}
	
	private IEnumerator _GetConfigFromServer() {
		StartCoroutine(
			FileDownloader.DownloadFile(
				AppDefinitions.GAME_CONFIG_JSON_URL, 
				OnJsonDownloadFinished,
				false, 
				true,
				true));
		yield return null;
	}
	private void OnJsonDownloadFinished(bool error, string fileName, string response, bool readedFromServer)
	{
		if (!error)
		{
			// A response may come from a cached copy or fail to parse, which still counts as not
			// initialized so resume retries.
			if(localConfig.ImportFromJsonString(response) && readedFromServer){
				_initializedFromServer = true;
			}
			else
			{
                _initializedFromServer = false;
			}
		}
		// Raised after errors too, so listeners have to check the asset's config themselves.
		if(OnGetConfigFromServer != null){
			OnGetConfigFromServer();
		}
	}

    #endregion
}
