using UnityEngine;
using Cyvanix.AppSteroid.Util;

namespace Cyvanix.AppSteroid.Gui
{
	/// <summary>
	/// The GUI scene's manager: the one the GUI's parts reach through Instance, holding the texture
	/// cache they share, and the scale and texture name suffix the frames are built with.
	/// </summary>
	public class CyvanixGUIManager : MonoBehaviour
	{
		public static CyvanixGUIManager Instance { get; protected set; }

		/// <summary>
		/// Screen size over the layout's design size; the layout values are multiplied by it.
		/// </summary>
		public static float scaleFactor = 1f;

		/// <summary>
		/// Appended to texture names to pick those made for the scale, e.g. "@2x".
		/// </summary>
		public static string postFix = string.Empty;

		public ResourceManager resourceManager;

		void Awake()
		{
			Instance = this;
			resourceManager = ResourceManager.Create();
		}
	}
}
