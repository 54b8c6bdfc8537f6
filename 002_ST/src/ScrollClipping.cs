/*
 * Shows part of the UI through its own orthographic camera. Awake registers the component with
 * ScrollClippingManager to get a slot, then adds a child camera that renders only that slot's
 * layer into a viewport sized and placed from ViewArea. SetUp moves a target hierarchy onto that
 * layer, and OnDestroy removes the camera and frees the slot.
 */
using UnityEngine;

public class ScrollClipping : MonoBehaviour
{
	public BRIMEVO_Area ViewArea;
	private Camera mChildCamera;
	
	public void SetUp(Transform iTarget)
	{
		ScrollClippingManager.GetInstance().SetLayerRecursive(this, iTarget);
	}
	
	void Awake()
	{
		// Add manager.
		ScrollClippingManager.GetInstance().Add(this);
		
		// Create clip camera.
		Vector2 aResolution = ST_Settings.GetInstance().BasedResolution;
		Camera aMainCamera = ST_Singleton<ST_UIManager>.GetInstance().GetCamera();
		
		GameObject aChildCameraObject = new GameObject("ClipCamera");
		aChildCameraObject.transform.parent = gameObject.transform;
		mChildCamera = aChildCameraObject.AddComponent<Camera>();
		aChildCameraObject.AddComponent<ST_FogLayer>();
		
		mChildCamera.clearFlags = CameraClearFlags.Depth;
		// Works only because Add ran first: the layer name is looked up by the slot that Add
		// assigned.
		mChildCamera.cullingMask = LayerMask.GetMask(ScrollClippingManager.GetInstance().GetLayerName(this));
		mChildCamera.orthographic = true;
		mChildCamera.nearClipPlane = aMainCamera.nearClipPlane;
		mChildCamera.farClipPlane = aMainCamera.farClipPlane;
		
		Rect aRect = new Rect();
		// Viewport fractions of the based resolution: a 640x568 area on a 640x1136 resolution
		// gives width 1, height 0.5, x 0, and y 0.25 plus the area's distance from y = 0 divided
		// by 1136.
		aRect.width = ViewArea.Size.x / aResolution.x;
		aRect.height = ViewArea.Size.y / aResolution.y;
		aRect.x = (1.0f - aRect.width) * 0.5f;
		aRect.y = ((1.0f - aRect.height) * 0.5f) + ((Mathf.Abs(ViewArea.transform.position.y) / aResolution.y));
		mChildCamera.rect = aRect;
		mChildCamera.orthographicSize = aRect.height * aMainCamera.orthographicSize;
		
		mChildCamera.transform.position = new Vector3(ViewArea.transform.position.x, ViewArea.transform.position.y, aMainCamera.transform.position.z);
	}

	void OnDestroy()
	{
		if (mChildCamera != null)
		{
			Destroy(mChildCamera.gameObject);
		}
		
		// Remove manager.
		ScrollClippingManager.GetInstance().Remove(this);
	}
}
