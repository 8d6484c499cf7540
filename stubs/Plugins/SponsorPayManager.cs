// Stand-in for the SponsorPay (Fyber) rewarded-video plug-in and its SponsorPayManager wrapper: no fill unless a test gives one.
using System;
using System.Collections.Generic;
using UnityEngine;

// Answers arrive on this component's next Update, after the call has returned.
public class SponsorPayManager : MonoBehaviour
{
    private static bool s_Fill;

    private readonly Queue<Action> m_Pending = new Queue<Action>();

    public event Action OnVideoAvailable;
    public event Action OnVideoNotAvailable;
    public event Action OnVideoFinished;
    public event Action OnVideoCancelled;
    public event Action OnInternalError;

    public bool IsVideoAvailable { get; private set; }

    // TEST-ONLY: with fill, RequestVideo finds a video and PlayVideo plays it to the end.
    public static void TestSetFill(bool fill)
    {
        s_Fill = fill;
    }

    public void RequestVideo()
    {
        Debug.Log("[SponsorPay stand-in] RequestVideo: " + (s_Fill ? "fill" : "no fill"));
        bool fill = s_Fill;
        m_Pending.Enqueue(() =>
        {
            IsVideoAvailable = fill;
            Raise(fill ? OnVideoAvailable : OnVideoNotAvailable);
        });
    }

    // Plays the available video to its end; it is used up, so the next one must be requested.
    public void PlayVideo()
    {
        bool available = IsVideoAvailable;
        Debug.Log("[SponsorPay stand-in] PlayVideo: " + (available ? "finished" : "no video to play"));
        IsVideoAvailable = false;
        m_Pending.Enqueue(() => Raise(available ? OnVideoFinished : OnInternalError));
    }

    private void Update()
    {
        int count = m_Pending.Count;
        for (int i = 0; i < count && m_Pending.Count > 0; i++)
        {
            m_Pending.Dequeue()();
        }
    }

    private static void Raise(Action handler)
    {
        if (handler != null)
        {
            handler();
        }
    }
}

namespace SponsorPay
{
    public class RequestError
    {
    }

    public class SuccessfulCurrencyResponse
    {
    }
}
