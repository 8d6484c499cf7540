/*
 * Keeps a count of video sessions for each id in a string-to-int dictionary. The dictionary is
 * loaded lazily as JSON from PersistenceManager on first access and written back in full on every
 * set.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public static class VideoSessionDataController
{
	private const string PP_VIDEO_SESSIONS_DATA = "USER_VIDEO_SESSIONS";
	
	private static bool _loaded;
	/// <summary>
	/// Stays this empty dictionary when nothing is stored yet; a load replaces it with the
	/// deserialized one.
	/// </summary>
	private static Dictionary<string, int> videoSessionData = new Dictionary<string, int>();
	
	public static int GetUserVideoSessionCount (string id)
	{
		if(!_loaded)
		{
			LoadVideoSessionsData();
		}
		
		if(!videoSessionData.ContainsKey(id))
        {
            UnityEngine.Debug.Log(string.Format("[VideoSessionDataController] Get {0} - 0", id));
            return 0;
        }
        UnityEngine.Debug.Log(string.Format("[VideoSessionDataController] Get {0} - {1}", id, videoSessionData[id].ToString()));
        return videoSessionData[id];
	}

	public static void SetUserVideoSessionCount (string id, int value)
	{
		if(!_loaded)
		{
			LoadVideoSessionsData();
		}
		
        UnityEngine.Debug.Log(string.Format("[VideoSessionDataController] Save {0} - {1}", id, value.ToString()));
		videoSessionData[id] = value;
		SaveVideoSessionsData();
	}
	
	public static void AddUserVideoSessionCount (string id, int value)
	{
		if(!_loaded)
		{
			LoadVideoSessionsData();
		}
		
		// Example: a stored count of 2 plus a value of 1 saves 3, and an id that was never seen
		// starts from 0.
		int currentValue = GetUserVideoSessionCount(id);
		SetUserVideoSessionCount(id, currentValue + value);
	}

	#region Persistence
	private static void LoadVideoSessionsData ()
	{
		if(PersistenceManager.ExistKey(PP_VIDEO_SESSIONS_DATA))
		{
			string json = PersistenceManager.GetString(PP_VIDEO_SESSIONS_DATA);
			videoSessionData = JsonMapper.ToObject<Dictionary<string, int>>(json);
		}
		// Marked as loaded even when the key is absent, so later calls do not read storage again.
		_loaded = true;
	}
	
	private static void SaveVideoSessionsData ()
	{
		if(videoSessionData == null)
			return;
		
		string json = JsonMapper.ToJson(videoSessionData);
		PersistenceManager.SaveString(PP_VIDEO_SESSIONS_DATA, json);
	}
	#endregion
}
