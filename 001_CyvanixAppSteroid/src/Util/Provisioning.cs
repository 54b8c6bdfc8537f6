/*
 * Reports whether this is a development build, and always answers false.
 */
namespace Cyvanix.AppSteroid.Util {
public class Provisioning {
	public static bool IsDevelopment() {
		return false;
	}
}
}
