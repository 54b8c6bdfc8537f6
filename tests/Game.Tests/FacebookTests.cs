using UnityEngine;
using Xunit;

/// <summary>
/// G15, Facebook: FacebookManager starts with the game; a log-in queued on SocialManager, as
/// Menu_Profile queues it, answers cancelled, and a log-out after it leaves the game signed out.
/// </summary>
public class FacebookTests
{
	[Fact]
	public void ALogInAnswersCancelledAndTheGameStaysSignedOut()
	{
		GameBoot.Boot(GameBoot.NewDataRoot(), 1);
		FacebookManager aFacebook = FacebookManager.GetInstance();
		SocialManager aSocial = SocialManager.GetInstance();
		int aAnswers = 0;
		ST.Event<SocialAPI> aOnAnswer = (SocialAPI iAPI) => { aAnswers++; };
		SocialAPIs.FacebookLogin aLogin = new SocialAPIs.FacebookLogin();

		Assert.True(aLogin.Initialize(aOnAnswer));
		aSocial.Request(aLogin);
		// A second press while the first is queued: the held request cannot be set up again.
		Assert.False(aLogin.Initialize(aOnAnswer));
		aSocial.Request(SocialAPIs.FacebookLogout.Create(aOnAnswer));
		// The requests queued at the start go first; each gives up on the absent server in 10 s.
		FrameLoop.RunFrames(1800);

		Assert.Equal(2, aAnswers);
		Assert.True(aLogin.IsCancel());
		Assert.False(aLogin.IsError());
		Assert.False(aFacebook.IsLoggedIn());
		Assert.Null(aFacebook.GetMyself());
	}
}
