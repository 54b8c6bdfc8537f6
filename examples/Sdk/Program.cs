using System;
using System.Collections.Generic;
using Cyvanix.AppSteroid;
using Cyvanix.AppSteroid.Models;
using UnityEngine;

/// <summary>
/// The SDK's short example, for an app that links it: FAS.Init against the backend whose
/// provisioning end point is given (the server stand-in's by default), two users signed up and
/// logged in, a friendship request accepted, a leaderboard score each and the ranking read back.
/// The SDK answers through callbacks on the engine's frames, so each call runs frames until its
/// answer came.
/// </summary>
public static class Program
{
	// The app id and secret that the backend knows (SDK_APP_SECRETS in run.sh).
	private const string APP_ID = "local-app";
	private const string APP_SECRET = "local-secret";
	// The backend makes a leaderboard with its first score.
	private const string LEADERBOARD = "high_score";

	public static int Main()
	{
		FAS.ProvisioningEndPoint = "https://127.0.0.1:8443/";
		FAS.Init(null, APP_ID, APP_SECRET, FAS.ProvisioningEnvironment.Production);
		RunUntil(() => FAS.Initialized);
		Debug.Log("Sdk: initialised, the backend is " + FAS.Host);

		User aAlice = SignUpAndLogIn("alice");
		Wait<Score>(iDone => FASLeaderboard.ReportScore(LEADERBOARD, 1200, iDone));
		Debug.Log("Sdk: alice scored 1200 on " + LEADERBOARD);

		User aBob = SignUpAndLogIn("bob");
		Wait<FriendshipRequest>(iDone => FASFriendship.SendFriendshipRequest(aAlice.Id, iDone));
		Debug.Log("Sdk: bob asked alice to be friends");
		Wait<Score>(iDone => FASLeaderboard.ReportScore(LEADERBOARD, 3400, iDone));
		Debug.Log("Sdk: bob scored 3400 on " + LEADERBOARD);

		FASUser.LogOut();
		Wait<object>(iDone => FASUser.LogIn(aAlice.Id, aAlice.Token, iError => iDone(null, iError)));
		FriendshipRequest aAccepted = Wait<FriendshipRequest>(iDone => FASFriendship.AcceptFriendshipRequest(aBob.Id, iDone));
		Debug.Log("Sdk: alice accepted bob's request: " + aAccepted.Status);

		IList<Score> aRanking = Wait<IList<Score>>(iDone => FASLeaderboard.GetRanking(LEADERBOARD, (iScores, iMeta, iError) => iDone(iScores, iError)));
		Debug.Log("Sdk: the ranking of " + LEADERBOARD + ":");
		for (int i = 0; i < aRanking.Count; i++) {
			Debug.Log("Sdk:   " + (i + 1) + ". " + aRanking[i].User.Name + " " + aRanking[i].Value);
		}
		return 0;
	}

	//! @brief Signs a new user up and logs them in, as an app keeps the id and token it is given.
	private static User SignUpAndLogIn(string iName)
	{
		User aUser = Wait<User>(iDone => FASUser.SignUp(iName, iDone));
		Wait<object>(iDone => FASUser.LogIn(aUser.Id, aUser.Token, iError => iDone(null, iError)));
		Debug.Log("Sdk: " + iName + " signed up (" + aUser.Id + ") and logged in");
		return aUser;
	}

	//! @brief Makes the call and runs frames until its callback came; an error ends the example.
	private static T Wait<T>(Action<Action<T, Error>> iCall)
	{
		bool aDone = false;
		T aValue = default(T);
		Error aError = null;
		iCall((iValue, iError) => { aValue = iValue; aError = iError; aDone = true; });
		RunUntil(() => aDone);
		if (aError != null) {
			Console.Error.WriteLine("Sdk: the call failed: " + aError);
			Environment.Exit(1);
		}
		return aValue;
	}

	//! @brief Runs the engine's frames at 60 a second until done; gives up after a minute.
	private static void RunUntil(Func<bool> iDone)
	{
		for (int i = 0; !iDone(); i++) {
			if (i == 3600) {
				Console.Error.WriteLine("Sdk: no answer from the backend at " + FAS.ProvisioningEndPoint);
				Environment.Exit(1);
			}
			FrameLoop.RunFrame();
			System.Threading.Thread.Sleep(16);
		}
	}
}
