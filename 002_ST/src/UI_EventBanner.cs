/*
 * Button that cycles through the currently active events and shows each one's small banner for
 * five seconds. Every frame, Update collects the active events from the event manager. It advances
 * the index when no event is shown yet or the timer has run out, then calls UpdateStatus to
 * redraw. UpdateStatus also runs when the manager raises its banner-downloaded event, so a banner
 * that was still loading appears without waiting for the next rotation. While the manager is
 * missing or not loaded, the banner is hidden and the rotation is reset.
 */
using UnityEngine;
using ST;
using System.Collections.Generic;

public class UI_EventBanner : BRIMEVO_Button
{
    private const float ROTATION_SECONDS = 5f;

	public Renderer Banner;
    public SpriteText Message;

    ServerTypes.Event mEvent;
    int mIndex;
    float mSeconds;
	
	public ServerTypes.Event GetEvent()
	{
		return mEvent;
	}

    public void UpdateStatus()
    {        
		RALRANOR.EventManager manager = ST_Singleton<RALRANOR.EventManager>.GetInstance();
		// Without a loaded manager nothing is shown, not even a message.
		if (manager == null || !manager.IsLoaded())
		{
			Banner.enabled = false;
			Message.Text = string.Empty;
			return;
		}
        
        if(mEvent != null)
        {
            Message.Text = string.Empty;
            
            Texture2D texture = mEvent.GetSmallBanner();
            if(texture != null)
            {
                Banner.enabled = true;
                Banner.material.mainTexture = texture;
            }
            else
            {
                // The small banner is not available yet. The text stays until a later call finds
                // the texture.
                Message.Text = "Loading ...";
                Banner.enabled = false;
            }
        }
        else
        {
			// With no current event, the message depends on IsVersion: the no-events text when it
			// is true, the must-update text otherwise.
			if (ST_Singleton<SocialManager>.GetInstance().IsVersion())
			{
				Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Event_NoEvents");
			}
			else
			{
				Message.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Event_MustUpdate");
			}

            Banner.enabled = false;
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        // The event is static, so the handler must be removed in OnDestroy. Otherwise the manager
        // would keep a reference to this destroyed component.
        RALRANOR.EventManager.DownloadedBannerDevent += OnDownloadedBanner;

        mEvent = null;
        mIndex = 0;
        mSeconds = 0f;
    }
    
    protected override void OnDestroy()
    {
        RALRANOR.EventManager.DownloadedBannerDevent -= OnDownloadedBanner;
        base.OnDestroy();
    }
    
    protected override void Update()
    {
        base.Update();
        
        RALRANOR.EventManager manager = ST_Singleton<RALRANOR.EventManager>.GetInstance();
        if (manager == null || !manager.IsLoaded())
        {
            mIndex = 0;
            mSeconds = 0f;
            return;
        }
        
        // The list is rebuilt every frame, so events that become inactive drop out of the rotation
        // at once.
        List<ServerTypes.Event> events = new List<ServerTypes.Event>();
        foreach (ServerTypes.Event eventData in manager.GetEvents())
        {
            if(!eventData.IsActive())
            {
                continue;
            }
            
            events.Add(eventData);
        }

        int count = events.Count;
        if(count > 0)
        {
            mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            if(mEvent == null || mSeconds >= ROTATION_SECONDS)
            {
                // The index is incremented before the modulo, so with two or more events the first
                // one shown is index 1. With 3 events and mIndex 0, the sequence is 1, 2, 0. The
                // modulo also brings the index back into range if the list has shrunk.
                mIndex = ++mIndex % count;
                mEvent = events[mIndex];
                mSeconds = 0f;
                
                UpdateStatus();
            }
        }

        events.Clear();
        events = null;
    }

    void OnDownloadedBanner()
    {
        UpdateStatus();
    }
}
