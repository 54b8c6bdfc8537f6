// Stands in for Unity's engine type UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool mIsEnabled = true;

		public bool enabled
		{
			get { return mIsEnabled; }
			set
			{
				if (mIsEnabled != value)
				{
					mIsEnabled = value;
					OnEnabledChanged();
				}
			}
		}

		//! @brief Scripts are sent OnEnable or OnDisable here.
		internal virtual void OnEnabledChanged()
		{
		}
	}
}
