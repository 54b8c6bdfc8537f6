/*
 * Runs queued asynchronous requests one after another. Request binds a request and enqueues it.
 * RunAPIs takes requests off the queue in order, waits for each Run to finish and unbinds it
 * before starting the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ST_APIManager<T_MANAGER> : ST_Singleton<T_MANAGER> where T_MANAGER : ST_APIManager<T_MANAGER>
{
    private Queue<ST.AsyncAPI<T_MANAGER>> mQueue;
    private bool mIsRunning;
    private ST.AsyncAPI<T_MANAGER> mCurrent;

    public bool IsRunning()
    {
        return mIsRunning;
    }

    public ST.AsyncAPI<T_MANAGER> GetCurrent()
    {
        return mCurrent;
    }

    public T_API GetCurrent<T_API>() where T_API : ST.AsyncAPI<T_MANAGER>
    {
        return mCurrent as T_API;
    }

    public void Request(ST.AsyncAPI<T_MANAGER> iAPI)
    {
        // A request already bound to a manager is dropped, so it is never queued twice.
        if(!iAPI.Use(this))
        {
            return;
        }

        mQueue.Enqueue(iAPI);

        if(!mIsRunning)
        {
            // StartCoroutine runs RunAPIs up to its first yield immediately. This sets mIsRunning
            // before Request returns, so later requests join the same loop.
            StartCoroutine(RunAPIs());
        }
    }

    protected override void Initialize()
    {
        mQueue = new Queue<ST.AsyncAPI<T_MANAGER>>();
        mIsRunning = false;
        mCurrent = null;
    }

    private IEnumerator RunAPIs()
    {
        if(mIsRunning)
        {
            yield break;
        }

        mIsRunning = true;

        while(mQueue.Count > 0)
        {
            mCurrent = mQueue.Dequeue();

            yield return StartCoroutine(mCurrent.Run());

            mCurrent.Unuse(this);
            mCurrent = null;
        }

        mIsRunning = false;
    }
}
