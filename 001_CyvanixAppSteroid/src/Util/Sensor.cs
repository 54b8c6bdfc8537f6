/*
 * Creates one persistent GameObject on Android that registers a Java proximity-sensor listener.
 * The Java side sends readings back as strings to _OnProximitySensorChanged, and each reading is
 * raised as a float through the static event. Init must run before any reading arrives, and
 * Release unregisters the listener and destroys the object.
 */
namespace Cyvanix.AppSteroid.Util {
using UnityEngine;
using System;

public class Sensor : MonoBehaviour  {
	public static event Action<float>                OnProximitySensorChanged;
	private static Sensor instance;
	private AndroidJavaObject sensor;


	public static void Init() {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		if (instance == null) {
			var instanceObject = new GameObject ("CyvanixAppSteroidSensor");
			instance = instanceObject.AddComponent<Sensor> ();
			instance.sensor = new AndroidJavaObject ("com.cyvanix.sdk.unity.UnitySensor");
			// The Java side is given the GameObject's name and the handler method's name, so
			// renaming either one stops readings from arriving.
			instance.sensor.Call ("RegisterListnerProximitySensor", instance.gameObject.name, "_OnProximitySensorChanged");
			DontDestroyOnLoad (instance.gameObject);
		}
	}

	public static void Release() {
		if (instance != null) {
			instance.sensor.Call ("UnregisterListnerProximitySensor");
			instance.sensor.Dispose ();
			Destroy (instance.gameObject);
		}
	}

	// Unityオブジェクトから呼ばれるメソッド
	private bool ProximitySensorListenerRegistered = false;
	private void _OnProximitySensorChanged(string value) {
		if (OnProximitySensorChanged != null) {
			try{
				// InvariantCulture parses "0.5" the same way on any device locale. Parse failures,
				// and exceptions thrown by subscribers, are swallowed.
				OnProximitySensorChanged (float.Parse (value, System.Globalization.CultureInfo.InvariantCulture));
			}catch {}
		}
	}
}
}
