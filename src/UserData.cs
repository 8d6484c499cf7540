/*
 * Stores the user's first-execution date and a version string as one LitJson-serialized UserData
 * under a single persistence key. UserDataController caches that object in static fields and reads
 * storage at most once per run. Each setter loads the cache first, then changes it and saves it
 * again. On Start, UserDataInitialization writes version "1.0.0" and the current date when no data
 * is stored or the stored version differs, then keeps a reference to the cached object.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UserData {
	public CustomDate firstExecutionDate;
    public string version = string.Empty;
    
    public UserData(){
        this.version = string.Empty;
        // A fresh UserData always dates the first execution to the moment it is constructed.
        this.firstExecutionDate = DateUtils.DateTime2CustomDate(System.DateTime.Now);
    }
}

public static class UserDataController {
    private const string PP_USER_DATA = "USER_DATA";
    private static UserData _userData;
    /// <summary>
    /// Set after the first load attempt, even when nothing is stored, so storage is checked only
    /// once per run.
    /// </summary>
    private static bool _loaded = false;
    
    // Get/Check userData
    public static bool ExistUserData() {
        return PersistenceManager.ExistKey(PP_USER_DATA);
    }
    
    public static UserData GetUserData() {
        if (!_loaded) {
            LoadUserData();
        }        
        // When nothing was stored, a default object is created in memory only. It is not persisted
        // until a setter or SetUserData saves it.
        if (_userData == null) {
            _userData = new UserData();
        }
        return _userData;
    }
    
    public static void SetUserData(UserData data){
        GetUserData();
        // UserData does not override Equals, so any instance other than the cached one replaces it
        // and logs the warning. The result is saved either way.
        if(!_userData.Equals(data)){
            Debug.LogWarning("[UserDataController] SetUserData overrides UserData");  
            _userData = data;
        }
        SaveUserData();
    }
    
    // Get/Set version    
    public static string GetUserVersion(){
        GetUserData();
        return  _userData.version;
    }
    
    public static void SetUserVersion(string v){
        GetUserData();
        _userData.version = v;
        SaveUserData();
    }
    
    // Get/Set FirstExecutionDate
    public static DateTime GetUserFirstExecutionDate(){
        GetUserData();
        return DateUtils.CustomDate2DateTime(_userData.firstExecutionDate);
    }
    
    public static void SetUserFirstExecutionDate(DateTime date){
        GetUserData();
        _userData.firstExecutionDate = DateUtils.DateTime2CustomDate(date);
        SaveUserData();
    }
    
    // Private
    private static void LoadUserData() {
        if (PersistenceManager.ExistKey(PP_USER_DATA)) {
            string jsonString = PersistenceManager.GetString(PP_USER_DATA);
            _userData = LitJson.JsonMapper.ToObject<UserData>(jsonString);
        }
        _loaded = true;
    }
    
    private static void SaveUserData() {
        if(_userData == null){
            return;
        }
        string data = LitJson.JsonMapper.ToJson(_userData);
        PersistenceManager.SaveString(PP_USER_DATA, data);
    }
}

public class UserDataInitialization : CustomMono {
    public UserData userData;
        
    void Start() {
        // USER_DATA -> create default
        if (!UserDataController.ExistUserData()) {
            WriteUserDataInfo();
        }
        else{
            string version = UserDataController.GetUserVersion();
            // Any stored version other than "1.0.0" causes both the version and the
            // first-execution date to be rewritten, and the date becomes the current time.
            if(!version.Equals("1.0.0")){
                WriteUserDataInfo();
            }
        }
        
        userData = UserDataController.GetUserData();
    }
    
    private void WriteUserDataInfo(){
        UserDataController.SetUserVersion("1.0.0");
        UserDataController.SetUserFirstExecutionDate(System.DateTime.Now);
    }
}
