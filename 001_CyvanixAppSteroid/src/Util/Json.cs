namespace Cyvanix.AppSteroid.Util {
/// <summary>
/// The SDK's JSON codec, for the models, the events and the stored values. It hands on to
/// MiniJSON: objects come as IDictionary, arrays as IList, whole numbers as long.
/// </summary>
public class Json {

	/// <summary>
	/// Reads one JSON value; text that is not JSON gives null.
	/// </summary>
	public static object Deserialize(string json) {
		return MiniJSON.Json.Deserialize(json);
	}

	/// <summary>
	/// Writes dictionaries, lists, strings, numbers, booleans and null as JSON text.
	/// </summary>
	public static string Serialize(object obj) {
		return MiniJSON.Json.Serialize(obj);
	}
}
}
