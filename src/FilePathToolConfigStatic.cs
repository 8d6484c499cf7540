/*
 * Tool config that adds a list of id-to-path entries. The entries are copied into a dictionary
 * when the asset is enabled, so paths can be looked up by id.
 */
using System.Collections.Generic;
using UnityEngine;


public class FilePathToolConfigStatic : ToolConfigStatic {

    public FilePath[] filePaths;

    
    private Dictionary<string, string> filesDitionary = new Dictionary<string, string>();

	// Use this for initialization
	void OnEnable () {
        if(filePaths != null && filePaths.Length > 0) {
            for(int i=0; i<filePaths.Length; i++) {
                // Add throws on a repeated or null id.
                filesDitionary.Add(filePaths[i].id, filePaths[i].path);
            }
        }
    }
    
    public string GetPath(string id) {
        string path = null;
        // An unknown id leaves path null, so callers get null rather than an exception.
        filesDitionary.TryGetValue(id, out path);
        return path;
    }
    
    public List<string> GetIds() {    
        
        List<string> ids = null;
        if(filesDitionary != null && filesDitionary.Keys != null) {
            // The list is a copy of the keys at call time, in the dictionary's enumeration order.
            ids = new List<string>(filesDitionary.Keys);
        }
        
        return ids;
    }
}
