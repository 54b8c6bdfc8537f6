// Stands in for Unity's engine type UnityEngine.ScriptableObject: a data object that is not in the scene.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Sent Awake and OnEnable when it is created (or loaded), OnDisable and OnDestroy when it is
	/// destroyed.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			T aInstance = (T) Create(typeof(T));
			aInstance.Wake();
			return aInstance;
		}

		//========================================================================
		//	Internal.
		//========================================================================
		//! @brief Creates an instance that is not yet awake, so that its fields can be filled first.
		internal static ScriptableObject Create(Type iType)
		{
			return (ScriptableObject) Activator.CreateInstance(iType, true);
		}

		internal void Wake()
		{
			Messages.Call(this, "Awake");
			Messages.Call(this, "OnEnable");
		}

		internal override void DestroyNow()
		{
			if (!IsDestroyed)
			{
				Messages.Call(this, "OnDisable");
				Messages.Call(this, "OnDestroy");
				MarkDestroyed();
			}
		}
	}
}
