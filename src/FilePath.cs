/*
 * Serializable pair of an id and a path; FilePathToolConfigStatic lists these and indexes them by
 * id.
 */
using System;

[Serializable]
public class FilePath {
    
    public string id;
    public string path;
    
}
