/*
 * A list of achieved ids, kept free of duplicates by AddProgress, which TaskItem copies and
 * consumes when checking completion. The copy constructor builds an independent list, so removals
 * on the copy leave the source intact.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TaskProgress
{
    public List<string> progress;

    public TaskProgress()
    {
        progress = new List<string>();
    }

    public TaskProgress(TaskProgress t)
    {
        progress = new List<string>();
        for (int i = 0; i < t.progress.Count; ++i)
        {
            progress.Add( t.GetProgress( i ) );
        }
    }

    public int Count
    {
        get
        {
            return progress.Count;
        }
    }
    
    public bool ExistsProgress(string id)
    {
        return progress.Contains( id );
    }

    public void AddProgress(string id)
    {
        if (!ExistsProgress(id))
        {
            progress.Add( id );
        }
    }

    public void RemoveProgress(string id)
    {
        if (ExistsProgress(id))
        {
            // List.Remove drops only the first matching entry.
            progress.Remove( id );
        }
    }

    public void ClearProgress()
    {
        progress.Clear();
    }

    public string GetProgress(int index)
    {
        // An out-of-range index returns an empty string instead of throwing.
        if (index >= 0 && index<progress.Count)
        {
            return progress[index];
        }
        return string.Empty;
    }

    public override string ToString()
    {
        string _str = string.Empty;
        _str = "[TaskProgress]\n";
        for(int i = 0; i< progress.Count;++i )
        {
            _str += string.Format("\t{0}\n" , progress[ i ] );
        }
        _str+="[TaskProgress]\n";
        return _str;
    }
}
