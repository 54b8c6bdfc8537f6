/*
 * Plain data holder for one challenge record from the server: its ID, owning user, stage, state,
 * token, and three timestamps kept as raw strings. Both constructors start from Clear, and the
 * JSON constructor then overwrites every field through LoadFromJSON. The setters and getters read
 * and write the fields without any checks.
 */
namespace ServerTypes
{
    public class Challenge
    {
		private int mChallengeID;
		private long mUserID;
		private int mStageID;
        private string mState;
        private string mToken;
        private string mExpiredAt;
        private string mCreatedAt;
        private string mUpdatedAt;

        public Challenge()
        {
            Clear();
        }

        public Challenge(ST.JSONMap iJSON) : this()
        {
            LoadFromJSON(iJSON);
        }

        /// <summary>
        /// Sets string fields to empty strings, unlike LoadFromJSON, which leaves null for any
        /// missing string key.
        /// </summary>
        public void Clear()
        {
			mChallengeID = 0;
			mUserID = 0;
			mStageID = 0;
			mState = string.Empty;
			mToken = string.Empty;
			mExpiredAt = string.Empty;
			mCreatedAt = string.Empty;
			mUpdatedAt = string.Empty;
        }

        /// <summary>
        /// Overwrites every field, so no value from an earlier load survives. Missing numeric keys
        /// become 0.
        /// </summary>
        public void LoadFromJSON(ST.JSONMap iJSON)
        {
			mChallengeID = iJSON.GetInt("id", 0);
			mUserID = iJSON.GetLong("user_id", 0);
			// The stage ID is read from the "m_stage_id" key.
			mStageID = iJSON.GetInt("m_stage_id", 0);
			mState = iJSON.GetString("state", null);
			mToken = iJSON.GetString("token", null);
			// Timestamps are kept as the server's strings and are not parsed into DateTime.
			mExpiredAt = iJSON.GetString("expired_at", null);
			mCreatedAt = iJSON.GetString("created_at", null);
			mUpdatedAt = iJSON.GetString("updated_at", null);
        }

        public void SetChallengeID(int iID)
        {
            mChallengeID = iID;
        }

        public int GetChallengeID()
        {
            return mChallengeID;
        }

        public void SetUserID(long iID)
        {
            mUserID = iID;
        }

		public long GetUserID()
        {
            return mUserID;
        }

        public void SetStageID(int iID)
        {
            mStageID = iID;
        }

        public int GetStageID()
        {
            return mStageID;
        }

		public void SetState(string iState)
		{
			mState = iState;
		}

		public string GetState()
		{
			return mState;
		}

		public void SetToken(string iToken)
		{
			mToken = iToken;
		}

		public string GetToken()
		{
			return mToken;
		}

		public void SetExpiredAt(string iDate)
		{
			mExpiredAt = iDate;
		}

		public string GetExpiredAt()
		{
			return mExpiredAt;
		}

		public void SetCreatedAt(string iDate)
		{
			mCreatedAt = iDate;
		}

		public string GetCreatedAt()
		{
			return mCreatedAt;
		}

		public void SetUpdatedAt(string iDate)
		{
			mUpdatedAt = iDate;
		}

		public string GetUpdatedAt()
		{
			return mUpdatedAt;
		}
    }
}
