/*
 * One goal within a task. It holds the ids of its config's items and sets done by checking them
 * against a list of achieved ids.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TaskItem
{
    public string id;
    public TaskConfig data;
    public bool done;

    List<string> subIds;
    List<string> _subIds;

    public TaskItem( string id, TaskConfig tc)
    {
        this.id = id;
        this.data = tc;

        subIds = new List<string>();
        _subIds = new List<string>();
        for (int i = 0; i < tc.items.Count; ++i )
        {
            subIds.Add( tc.items[i].id );
        }
    }

    public bool isDone
    {
        get
        {
            return done;
        }
        set
        {
            done = value;
        }
    }

    /// <summary>
    /// The item is done when every sub-id appears in progress; the work runs on a copy, so the
    /// caller's progress is unchanged. Matched ids are removed from the copy, so whatever remains
    /// is overflow. With subIds {a, b} and progress {a, b, c}, done is true only if allowOverflow
    /// is set. With no sub-ids, done stays true unless overflow is disallowed and progress is
    /// non-empty. done is recomputed on every call and can turn false again.
    /// </summary>
    public void UpdateProgress( TaskProgress progress, bool allowOverflow )
    {
        done = true; //Empezamos siendo true por si está vacio
        int i = 0;


        TaskProgress _progress = new TaskProgress( progress );

        //Copiamos el vector
        _subIds.Clear();
        for (i = 0; i < subIds.Count; ++i)
        {
            _subIds.Add( subIds[ i ] );
        }

        // The loop stops at the first missing id, since done is already false by then.
        while (_subIds.Count > 0 && done)
        {
            if (!_progress.ExistsProgress( _subIds[0] ))
            {
                done = false;
            }
            else
            {
                _progress.RemoveProgress( _subIds[ 0 ] );
                _subIds.RemoveAt( 0 );
            }
        }

        if ( done && !allowOverflow && _progress.Count > 0)
        {
            done = false;
        }
      
        return;
    }
}
