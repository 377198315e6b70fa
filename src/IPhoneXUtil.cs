/*
 * Forwards the device check to GGDeviceInfo.IsPhoneX unchanged.
 */
using BrataRen.Framework.Core;

public static class IPhoneXUtil {

	public static bool IsIphoneX (){
		return GGDeviceInfo.IsPhoneX ();
	}
}
