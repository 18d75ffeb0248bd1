// Stand-in for EZ Camera Shake (EZCameraShake): the camera's shaker and its list of running shakes.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance { }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;
        public List<CameraShakeInstance> cameraShakeInstances = new List<CameraShakeInstance>();

        private void Awake()
        {
            Instance = this;
        }
    }
}
