// Stand-in for the AWS SDK sample's SNSExample (push-notification device registration, namespace
// AWSSDK.Examples): RegisterDevice makes a local device token instead of asking a push service,
// logs it and answers onFCMFinish with 0 (token obtained) at once. Only the members Sc03Title and
// Sc05MobileSwitch use. (src/AWSSDK/Examples/GCM.cs is the sample's own file and stays in src.)
using System;
using UnityEngine;

namespace AWSSDK.Examples
{
    public class SNSExample : MonoBehaviour
    {
        // Result code for the listeners: 0 token obtained, 1 server error, 2 token error.
        public event Action<int> onFCMFinish;

        internal string deviceToken;

        public void RegisterDevice()
        {
            if (string.IsNullOrEmpty(deviceToken))
                deviceToken = "standin-device-" + Guid.NewGuid().ToString("N");
            Debug.Log("[SNSExample] RegisterDevice token=" + deviceToken);
            var handler = onFCMFinish;
            if (handler != null) handler(0);
        }
    }
}
