/*
 * Plays a haptic only when vibration is enabled in saved settings. When Android reports SDK level
 * 24 or lower, LightImpact and Warning are skipped.
 */
using UnityEngine;
using MoreMountains.NiceVibrations;

public class VibrationManager : MonoBehaviour {

    public static void Vibrate(HapticTypes type) {
        if(SaveLoadManager.vibrationActive()) {
            bool sdkAbove24 = false;
            using(AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION")) {
                // The check is strictly greater than 24, so at SDK 24 a Warning plays nothing.
                if(version.GetStatic<int>("SDK_INT") > 24) {
                    sdkAbove24 = true;
                }
            }
            if(sdkAbove24 || !(type == HapticTypes.LightImpact || type == HapticTypes.Warning)) {   
                MMVibrationManager.Haptic(type);
            }
        }
    }

}
