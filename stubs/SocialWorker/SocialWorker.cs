// Stand-in for SocialWorker (the native sharing plugin, namespace SWorker): this machine has none of
// the apps it hands the post to (Twitter, LINE, Facebook, a mail app), so every post is logged and
// answered at once with SocialWorkerResult.NotAvailable, as the plugin does when the app is missing.
// Only the members Sc76Invitation calls. (src/SWorker/SocialWorkerResult.cs is the plugin's own file.)
using System;
using UnityEngine;

namespace SWorker
{
    public static class SocialWorker
    {
        public static void PostTwitter(string message, string url, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Answer(string.Format("PostTwitter message={0} url={1} image={2}", message, url, imagePath), onResult);
        }

        public static void PostLine(string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Answer(string.Format("PostLine message={0} image={1}", message, imagePath), onResult);
        }

        public static void PostFacebook(string imagePath, string url, Action<SocialWorkerResult> onResult)
        {
            Answer(string.Format("PostFacebook image={0} url={1}", imagePath, url), onResult);
        }

        public static void PostMail(string[] to, string[] cc, string[] bcc, string subject, string message, string imagePath, Action<SocialWorkerResult> onResult)
        {
            Answer(string.Format("PostMail to={0} cc={1} bcc={2} subject={3} message={4} image={5}",
                Join(to), Join(cc), Join(bcc), subject, message, imagePath), onResult);
        }

        static string Join(string[] list)
        {
            return list == null ? "" : string.Join(",", list);
        }

        static void Answer(string what, Action<SocialWorkerResult> onResult)
        {
            Debug.Log("[SocialWorker] " + what + " -> NotAvailable (no such app on this machine)");
            if (onResult != null) onResult(SocialWorkerResult.NotAvailable);
        }
    }
}
