/*
 * Sets transform.hasChanged every frame, so any code polling that flag treats this Transform as
 * changed whether it moved or not.
 */
using UnityEngine;

/**
 * Transformの更新を行うクラス.
 */
public class ST_TransformUpdater : MonoBehaviour
{
	//========================================================================
	//	非公開.
	//========================================================================
	/**
	 * Transformを更新日通知する.
	 */
	private void Update()
	{
		transform.hasChanged = true;
	}
}
