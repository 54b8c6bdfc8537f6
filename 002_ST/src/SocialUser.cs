/// <summary>
/// ソーシャル用ユーザークラス.
/// </summary>
[System.Serializable]
public class SocialUser
{
	/// ユーザーID
	public int UserID;
	/// ユーザー名.
	public string Name;
	/// FacebookID.
	public string FacebookID;
	/// ステージID.
	public int StageID;
	
	/// <summary>
	/// Plain serializable data with public fields; it has no behavior of its own.
	/// </summary>
	public SocialUser()
	{
	}
}
