/*
 * Fills one leaderboard row from the ranking entry stored by SetUp, showing rank, name, score with
 * thousands separators, and an avatar from Facebook or from game-service friends. The crown is
 * shown only on the local player's row. On that row, the player's Facebook link, or else the
 * Google link, replaces the platform data recorded in the entry.
 */
using UnityEngine;

public class UI_Ranking : BRIMEVO_ButtonGroup
{
	public GameObject Crown;
	public BRIMEVO_String Rank;
	public Renderer Icon;
	public SpriteText Name;
	public SpriteText Score;


	public void SetUp( ServerTypes.Ranking iRanking )
	{
		base.SetUp();
		this.SetParameter( iRanking );
	}

	public void UpdateStatus()
	{
		ServerTypes.Ranking ranking = this.GetParameter<ServerTypes.Ranking>();
		if( ranking == null )
		{
			this.Crown.SetActive( false );
			this.Rank.SetString( string.Empty );
			this.Icon.enabled = false;
			this.Name.Text = string.Empty;
			this.Score.Text = string.Empty;

			return;
		}

		ServerTypes.User self = ST_Singleton< SocialManager >.GetInstance().GetMyself();
		// With no signed-in user, no row is marked as self.
		bool isSelf = self != null && self.GetID() == ranking.GetUserID();
		this.Crown.SetActive( isSelf );
		this.Rank.SetString( ranking.GetIndex().ToString() );
		this.Name.Text = ranking.GetName();
		this.Score.Text = ranking.GetScore().ToString( "N0" );

		Platform platform = ranking.GetPlatform();
		string   platformID = ranking.GetPlatformID();
		if( isSelf == true )
		{
			// Facebook wins when linked; otherwise the Google platform is looked up, and if that
			// is null the entry's own platform stays.
			ServerTypes.Platform myselfPlatform = self.GetPlatform( self.IsPlatform( Platform.facebook ) == true ? Platform.facebook : Platform.google );
			if( myselfPlatform != null )
			{
				platform = myselfPlatform.GetPlatform();
				platformID = myselfPlatform.GetPlatformID();
			}
		}

		if( platformID != null )
		{
			if( platform == Platform.facebook )
			{
				this.Icon.enabled = true;
				FacebookManager facebook = ST_Singleton< FacebookManager >.GetInstance();
				this.Icon.material.mainTexture = facebook.LoadIcon( platformID );
			}
			else
			{
				this.Icon.enabled = true;
				ST_GameServices gameServices = ST_Singleton< ST_GameServices >.GetInstance();
				ST.GameServices.Friends friends = gameServices.GetFriends();
				// Any platform other than Facebook is looked up in the friends list; an ID not
				// found there shows the icon with no texture.
				this.Icon.material.mainTexture = friends.ContainsKey( platformID ) == true ? friends[ platformID ].GetImage() : null;
			}
		}
		else
		{
			this.Icon.enabled = false;
			this.Icon.material.mainTexture = null;
		}
	}
}
