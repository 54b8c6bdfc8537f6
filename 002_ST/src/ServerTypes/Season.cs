/*
 * Describes a season from the server: its ID, schedule, localized title, status, timestamps and
 * the list of events it contains. The constructor creates the title object and the event list
 * once, and Clear and LoadFromJSON update them in place. LoadFromJSON builds an Event for each
 * entry under "m_events". IsActive, IsStarted and IsFinished test the local clock against the
 * parsed start and end times, the same way Event does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ServerTypes
{
    public class Season
    {
        private long mID;
        private DateTime mStartTime;
        private DateTime mEndTime;
        private string mName;
        private ST_LocalizeString mTitle;
        private DateTime mCreatedAt;
        private DateTime mUpdatedAt;
        private string mStatus;
        private List<Event> mEvents;

        public Season()
        {
            // The title object and the list must exist before Clear runs, since Clear writes into
            // both.
            mTitle = ScriptableObject.CreateInstance<ST_LocalizeString>();
            mEvents = new List<Event>();
            Clear();
        }

        public Season(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        /// <summary>
        /// Times are left as they were; the name and status reset to null and all events are
        /// removed.
        /// </summary>
        public void Clear()
        {
            mID = 0L;
            mName = null;
            mTitle.English = null;
            mTitle.Japanese = null;
            mTitle.Korean = null;
            mStatus = null;
            mEvents.Clear();
        }

        /// <summary>
        /// No name key is read, so GetName returns whatever the instance held before, which is null
        /// after Clear.
        /// </summary>
        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mID = iJSON.GetLong("id", 0L);

            string aStartTime = iJSON.GetString("start_date", null);
            string aEndTime = iJSON.GetString("end_date", null);
            mTitle.English = iJSON.GetString("title_en", null);
            mTitle.Japanese = iJSON.GetString("title_ja", null);
            mTitle.Korean = iJSON.GetString("title_ko", null);
            string aCreatedAt = iJSON.GetString("created_at", null);
            string aUpdatedAt = iJSON.GetString("updated_at", null);
            mStatus = iJSON.GetString("status", null);

            // Each missing or unparseable date becomes DateTime.MinValue, which makes a missing
            // start count as started and a missing end as finished.
            DateTime.TryParse(aStartTime, out mStartTime);
            DateTime.TryParse(aEndTime, out mEndTime);
            DateTime.TryParse(aCreatedAt, out mCreatedAt);
            DateTime.TryParse(aUpdatedAt, out mUpdatedAt);

            // Events are appended without clearing first, so loading twice into the same Season
            // without Clear keeps both sets.
            if (iJSON.Is("m_events"))
            {
                ST.JSONList aEvents = iJSON.GetList("m_events");
                // GetCount is read on each pass. Each entry is expected to be a map, since it goes
                // straight into the Event constructor.
                for (int i = 0; i < aEvents.GetCount(); i++)
                {
                    mEvents.Add(new Event(aEvents.GetMap(i)));
                }

            }
        }

        public void SetID(long iID)
        {
            mID = iID;
        }

        public long GetID()
        {
            return mID;
        }

        public void SetStartTime(DateTime iTime)
        {
            mStartTime = iTime;
        }

        public DateTime GetStartTime()
        {
            return mStartTime;
        }

        public void SetEndTime(DateTime iTime)
        {
            mEndTime = iTime;
        }

        public DateTime GetEndTime()
        {
            return mEndTime;
        }

        public string GetName()
        {
            return mName;
        }

        public string GetTitle()
        {
            return (string)mTitle;
        }

        public void SetCreatedAt(DateTime iTime)
        {
            mCreatedAt = iTime;
        }

        public DateTime GetCreatedAt()
        {
            return mCreatedAt;
        }

        public void SetUpdatedAt(DateTime iTime)
        {
            mUpdatedAt = iTime;
        }

        public DateTime GetUpdatedAt()
        {
            return mUpdatedAt;
        }

        public void SetStatus(string iStatus)
        {
            mStatus = iStatus;
        }

        public string GetStatus()
        {
            return mStatus;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller affect this Season.
        /// </summary>
        public List<Event> GetEvents()
        {
            return mEvents;
        }

        /// <summary>
        /// Example: with a start of 10:00 and an end of 18:00, at exactly 18:00 the season is still
        /// active, because IsFinished uses a strict comparison.
        /// </summary>
        public bool IsActive()
        {
            return (IsStarted() && !IsFinished());
        }

        public bool IsStarted()
        {
            return (DateTime.Now.CompareTo(mStartTime) >= 0);
        }

        public bool IsFinished()
        {
            return (DateTime.Now.CompareTo(mEndTime) > 0);
        }
    }
}
