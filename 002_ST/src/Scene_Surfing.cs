/*
 * Runs the surfing scene through a SurfingManager. SceneInitialize hides ads, instantiates the
 * manager from its resource and waits for Prepare, and Interrupt code 5 calls Begin.
 * SceneTerminate waits for Finish, may show a full-screen ad, then unhides ads.
 */
using UnityEngine;
using System.Collections;

public class Scene_Surfing : SceneBase
{
	protected override IEnumerator SceneInitialize()
	{
		yield return null;
		
		ST_Singleton<Game>.GetInstance().SetHideAds(true);
		
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		
		SurfingManager aManager_Resource = ST.Resources.Get<SurfingManager>("Objects/SurfingManager");
		yield return null;

		SurfingManager aManager = aSceneManager.Instantiate(aManager_Resource);
		yield return null;

		aManager_Resource = null;
		
		yield return aManager.Prepare();
	}
	
	protected override IEnumerator SceneTerminate()
	{
		yield return null;
		
		SurfingManager aManager = ST_Singleton<SurfingManager>.GetInstance();
		
		if (aManager != null)
		{
			yield return aManager.Finish();
		}
		yield return null;
		
		// re play from campagin banner.
		if (!ST_Singleton<ST_SceneManager>.GetInstance().IsRequestScene(Scene.SURFING) &&
			ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.CUSTOM))
		{
			Stage aStage = ST_Singleton<Stages>.GetInstance().GetCurrentStage();
			
			// Random.Range(0, 100) returns 0 to 99, so values 0 to 69 pass: a 70 percent chance,
			// and only from stage index 3 on.
			if (aStage != null && aStage.Index >= 3 && Random.Range(0, 100) < 70)
			{
				ST_Singleton<Native>.GetInstance().ShowFullScreenAds();
				
				// Polled each frame, so termination, and the SetHideAds(false) below, wait until
				// the ad has closed.
				while (ST_Singleton<Native>.GetInstance().IsFullScreenAds())
				{
					yield return null;
				}
			}
		}
		yield return null;
		
		ST_Singleton<Game>.GetInstance().SetHideAds(false);
	}
	
	public override int Interrupt(int iParameter)
	{
		SurfingManager aManager = ST_Singleton<SurfingManager>.GetInstance();
		
		switch (iParameter)
		{
		case 5: // from free playing.
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			
			aManager.Begin();
			break;
		case 2: // to tutorial.
			break;
		}
		return base.Interrupt(iParameter);
	}
}
