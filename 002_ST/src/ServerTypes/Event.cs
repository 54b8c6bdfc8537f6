/*
 * Describes one in-game event loaded from a server map. It holds the ID, schedule, localized
 * title, description and banner URLs, reward item IDs, stage, season, and the player's join state
 * and ranking points. The constructor creates five ST_LocalizeString instances once; Clear and
 * LoadFromJSON only change their English, Japanese and Korean fields, so the same objects live for
 * the whole Event. Banner getters pass a localized URL to the EventManager singleton. IsActive,
 * IsStarted and IsFinished compare the parsed start and end times with the local clock.
 */
using UnityEngine;
using System;

namespace ServerTypes
{
    public class Event
    {
        private long mID;
        private DateTime mStartTime;
        private DateTime mEndTime;
        private string mName;
        private ST_LocalizeString mTitle;
        private ST_LocalizeString mDescription;
        private int mRequiredCoin;
        private int mBoardID;
        private int mWearID;
        private int mAccessoryID;
        private int mStageID;
        private bool mIsSentGift;
        private int mSeasonID;
        private int mPlayTime;
        private int mDisplayOrder;
        private bool mIsJoined;
        private int mRankingPoint;
        private string mEventType;
        private ST_LocalizeString mSmallBannerURL;
        private ST_LocalizeString mBannerURL;
        private ST_LocalizeString mAchievementBannerURL;

        /// <summary>
        /// The localized strings are ScriptableObject instances, so they are made with
        /// CreateInstance before Clear writes into them.
        /// </summary>
        public Event()
        {
            mTitle = ScriptableObject.CreateInstance<ST_LocalizeString>();
            mDescription = ScriptableObject.CreateInstance<ST_LocalizeString>();
            mSmallBannerURL = ScriptableObject.CreateInstance<ST_LocalizeString>();
            mBannerURL = ScriptableObject.CreateInstance<ST_LocalizeString>();
            mAchievementBannerURL = ScriptableObject.CreateInstance<ST_LocalizeString>();
            Clear();
        }

        public Event(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        /// <summary>
        /// Start and end times are not reset here; they change only through LoadFromJSON or the
        /// setters.
        /// </summary>
        public void Clear()
        {
            mID = 0L;
            mName = null;
            mTitle.English = null;
            mTitle.Japanese = null;
            mTitle.Korean = null;
            mDescription.English = null;
            mDescription.Japanese = null;
            mDescription.Korean = null;
            mRequiredCoin = 0;
            mBoardID = 0;
            mWearID = 0;
            mAccessoryID = 0;
            mStageID = 0;
            mIsSentGift = false;
            mSeasonID = 0;
            mPlayTime = 0;
            mDisplayOrder = 0;
            mIsJoined = false;
            mRankingPoint = 0;
            mEventType = null;
            mSmallBannerURL.English = null;
            mSmallBannerURL.Japanese = null;
            mSmallBannerURL.Korean = null;
            mBannerURL.English = null;
            mBannerURL.Japanese = null;
            mBannerURL.Korean = null;
            mAchievementBannerURL.English = null;
            mAchievementBannerURL.Japanese = null;
            mAchievementBannerURL.Korean = null;
        }

        /// <summary>
        /// Reads every key except m_season_id unconditionally, using 0, false or null as the
        /// default when a key is absent.
        /// </summary>
        public void LoadFromJSON(ST.JSONMap iJSON)
        {
            mID = iJSON.GetLong("id", 0L);

            // The date strings are held in locals and parsed at the end of the method.
            string aStartTime = iJSON.GetString("start_date", null);
            string aEndTime = iJSON.GetString("end_date", null);
            mName = iJSON.GetString("name", null);
            mTitle.English = iJSON.GetString("title_en", null);
            mTitle.Japanese = iJSON.GetString("title_ja", null);
            mTitle.Korean = iJSON.GetString("title_ko", null);
            mDescription.English = iJSON.GetString("description_en", null);
            mDescription.Japanese = iJSON.GetString("description_ja", null);
            mDescription.Korean = iJSON.GetString("description_ko", null);
            mRequiredCoin = iJSON.GetInt("required_coin", 0);

            // The item IDs are read only when the key's value is non-null, so a JSON null and a
            // missing key both give 0.
            mBoardID = (iJSON.Get("m_board_id") != null ? iJSON.GetInt("m_board_id", 0) : 0);
            mWearID = (iJSON.Get("m_wear_id") != null ? iJSON.GetInt("m_wear_id", 0) : 0);
            mAccessoryID = (iJSON.Get("m_accessory_id") != null ? iJSON.GetInt("m_accessory_id", 0) : 0);

            mStageID = iJSON.GetInt("m_stage_id", 0);
            // When m_season_id is absent or null, mSeasonID keeps its previous value, which is 0
            // on a freshly constructed Event.
            if (iJSON.Is("m_season_id") && (iJSON.Get("m_season_id") != null))
            {
                mSeasonID = iJSON.GetInt("m_season_id", 0);
            }
            mPlayTime = iJSON.GetInt("play_time", 0);
            mDisplayOrder = iJSON.GetInt("display_order", 0);
            // joined_flag drives IsJoined, and user_ranking_point is stored as the player's points
            // for this event.
            mIsJoined = iJSON.GetBool("joined_flag", false);
            mRankingPoint = iJSON.GetInt("user_ranking_point", 0);
            mEventType = iJSON.GetString("event_type", null);
            // Each banner key is expected to hold a map whose "url" entry is the image address; a
            // missing url gives null.
            mSmallBannerURL.English = iJSON.GetMap("banner1_en").GetString("url", null);
            mSmallBannerURL.Japanese = iJSON.GetMap("banner1_ja").GetString("url", null);
            mSmallBannerURL.Korean = iJSON.GetMap("banner1_ko").GetString("url", null);
            mBannerURL.English = iJSON.GetMap("banner2_en").GetString("url", null);
            mBannerURL.Japanese = iJSON.GetMap("banner2_ja").GetString("url", null);
            mBannerURL.Korean = iJSON.GetMap("banner2_ko").GetString("url", null);
            mAchievementBannerURL.English = iJSON.GetMap("achievement_banner_en").GetString("url", null);
            mAchievementBannerURL.Japanese = iJSON.GetMap("achievement_banner_ja").GetString("url", null);
            mAchievementBannerURL.Korean = iJSON.GetMap("achievement_banner_ko").GetString("url", null);

            // TryParse leaves DateTime.MinValue when the string is null or cannot be parsed. A
            // missing start therefore counts as already started, and a missing end as already
            // finished.
            DateTime.TryParse(aStartTime, out mStartTime);
            DateTime.TryParse(aEndTime, out mEndTime);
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

        /// <summary>
        /// Converts the localized title through ST_LocalizeString's string conversion, which
        /// decides the language.
        /// </summary>
        public string GetTitle()
        {
            return (string)mTitle;
        }

        public string GetDescription()
        {
            return (string)mDescription;
        }

        public void SetRequiredCoin(int iCoin)
        {
            mRequiredCoin = iCoin;
        }

        public int GetRequiredCoin()
        {
            return mRequiredCoin;
        }

        public void SetBoardID(int iID)
        {
            mBoardID = iID;
        }

        public int GetBoardID()
        {
            return mBoardID;
        }

        public void SetWearID(int iID)
        {
            mWearID = iID;
        }

        public int GetWearID()
        {
            return mWearID;
        }

        public void SetAccessoryID(int iID)
        {
            mAccessoryID = iID;
        }

        public int GetAccessoryID()
        {
            return mAccessoryID;
        }

        public void SetStageID(int iID)
        {
            mStageID = iID;
        }

        public int GetStageID()
        {
            return mStageID;
        }

        public void SetSentGift(bool iIs)
        {
            mIsSentGift = iIs;
        }

        public bool IsSentGift()
        {
            return mIsSentGift;
        }

        public void SetSeasonID(int iID)
        {
            mSeasonID = iID;
        }

        public int GetSeasonID()
        {
            return mSeasonID;
        }

        /// <summary>
        /// The parameter name marks the value as seconds.
        /// </summary>
        public void SetPlayTime(int iSeconds)
        {
            mPlayTime = iSeconds;
        }

        public int GetPlayTime()
        {
            return mPlayTime;
        }

        public void SetDisplayOrder(int iOrder)
        {
            mDisplayOrder = iOrder;
        }

        public int GetDisplayOrder()
        {
            return mDisplayOrder;
        }

        public void SetJoined(bool iIs)
        {
            mIsJoined = iIs;
        }

        public bool IsJoined()
        {
            return mIsJoined;
        }

        public void SetRankingPoint(int iPoint)
        {
            mRankingPoint = iPoint;
        }

        public int GetRankingPoint()
        {
            return mRankingPoint;
        }

        public void SetEventType(string iType)
        {
            mEventType = iType;
        }

        public string GetEventType()
        {
            return mEventType;
        }

        public string GetSmallBannerURL()
        {
            return (string)mSmallBannerURL;
        }

        public string GetBannerURL()
        {
            return (string)mBannerURL;
        }

        public string GetAchievementBannerURL()
        {
            return (string)mAchievementBannerURL;
        }

        /// <summary>
        /// The three banner getters differ only in which localized URL they pass to GetBanner.
        /// </summary>
        public Texture2D GetSmallBanner()
        {
            return GetBanner((string)mSmallBannerURL);
        }

        public Texture2D GetBanner()
        {
            return GetBanner((string)mBannerURL);
        }

        public Texture2D GetAchievementBanner()
        {
            return GetBanner((string)mAchievementBannerURL);
        }

        /// <summary>
        /// A null URL returns null without calling EventManager; otherwise the texture comes from
        /// EventManager.LoadBanner.
        /// </summary>
        private Texture2D GetBanner(string iURL)
        {
            return (iURL != null ? ST_Singleton<RALRANOR.EventManager>.GetInstance().LoadBanner(iURL) : null);
        }

        /// <summary>
        /// Active means started and not finished. Example: with a start of 10:00 and an end of
        /// 12:00, the event is still active at exactly 12:00 because the end check uses a strict
        /// greater-than, and finished one second later.
        /// </summary>
        public bool IsActive()
        {
            return (IsStarted() && !IsFinished());
        }

        /// <summary>
        /// The check is inclusive, so the event counts as started at exactly its start time.
        /// </summary>
        public bool IsStarted()
        {
            return (DateTime.Now.CompareTo(mStartTime) >= 0);
        }

        /// <summary>
        /// Uses DateTime.Now, the device's local clock.
        /// </summary>
        public bool IsFinished()
        {
            return (DateTime.Now.CompareTo(mEndTime) > 0);
        }
    }
}
