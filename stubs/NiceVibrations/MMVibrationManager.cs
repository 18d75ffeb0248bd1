// Stand-in for Nice Vibrations (MoreMountains.NiceVibrations): the device's haptic engine, which here
// prints the haptic it would play.
using System;

// GameManager.cs and Glass.cs name HapticTypes without the namespace, so it stands where they find it.
public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact }

namespace MoreMountains.NiceVibrations
{
    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => Console.WriteLine("haptic: " + type);
    }
}
