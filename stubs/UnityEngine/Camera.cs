// Stands in for Unity's engine type UnityEngine.Camera: a view of the scene (plain: nothing is drawn, but points map between the screen and the world).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Keeps its settings as set. The screen mappings use the camera's place, its view
	/// (perspective by fieldOfView, or orthographic by orthographicSize) and its rect on the
	/// Screen, as in Unity.
	/// </summary>
	public class Camera : Behaviour
	{
		internal Camera()
		{
			fieldOfView = 60F;
			nearClipPlane = 0.3F;
			farClipPlane = 1000F;
			orthographicSize = 5F;
			rect = new Rect(0F, 0F, 1F, 1F);
			cullingMask = -1;
		}

		public float fieldOfView { get; set; }
		public float nearClipPlane { get; set; }
		public float farClipPlane { get; set; }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; }
		public Rect rect { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; }
		public TransparencySortMode transparencySortMode { get; set; }

		//! @brief A screen point (pixels, z the distance in front of the camera) in the world.
		public Vector3 ScreenToWorldPoint(Vector3 iPoint)
		{
			Vector2 aHalf = GetHalfSize(iPoint.z);
			Rect aPixels = GetPixelRect();
			Vector3 aLocal = new Vector3(
				((iPoint.x - aPixels.x) / aPixels.width * 2F - 1F) * aHalf.x,
				((iPoint.y - aPixels.y) / aPixels.height * 2F - 1F) * aHalf.y,
				iPoint.z);
			return transform.position + transform.rotation * aLocal;
		}

		//! @brief A world point on the screen (pixels, z its distance in front of the camera).
		public Vector3 WorldToScreenPoint(Vector3 iPoint)
		{
			Vector3 aLocal = Quaternion.Inverse(transform.rotation) * (iPoint - transform.position);
			Vector2 aHalf = GetHalfSize(aLocal.z);
			Rect aPixels = GetPixelRect();
			return new Vector3(
				aPixels.x + (aLocal.x / aHalf.x + 1F) * 0.5F * aPixels.width,
				aPixels.y + (aLocal.y / aHalf.y + 1F) * 0.5F * aPixels.height,
				aLocal.z);
		}

		//! @brief A ray through a screen point: nothing is hit by a ray here, so it carries nothing.
		public Ray ScreenPointToRay(Vector3 iPoint)
		{
			return new Ray();
		}

		private Rect GetPixelRect()
		{
			return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
		}

		//! @brief Half the width and height of the view at that distance.
		private Vector2 GetHalfSize(float iDistance)
		{
			Rect aPixels = GetPixelRect();
			float aAspect = aPixels.height != 0F ? aPixels.width / aPixels.height : 1F;
			float aHalfHeight = orthographic ? orthographicSize : iDistance * (float) Math.Tan(fieldOfView * 0.5F * Mathf.Deg2Rad);
			return new Vector2(aHalfHeight * aAspect, aHalfHeight);
		}
	}
}
