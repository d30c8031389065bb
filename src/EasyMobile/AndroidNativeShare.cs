/*
 * Thin Android sharing wrappers: each forwards its arguments to the same-named static method of
 * the Java utility class through AndroidUtil.
 */
using UnityEngine;

namespace EasyMobile
{
    internal static class AndroidNativeShare
    {
        #region Static variables

        private static readonly string ANDROID_JAVA_UTILITY_CLASS = "com.wellazo.easymobile.androidnative.EMUtility";

        #endregion

        #region API

        /// <summary>
        /// subject defaults to an empty string when the caller omits it.
        /// </summary>
        internal static void ShareTextOrURL(string textOrURL, string subject = "")
        {
            AndroidUtil.CallJavaStaticMethod(ANDROID_JAVA_UTILITY_CLASS, "ShareTextOrURL", textOrURL, subject);
        }

        internal static void ShareImage(string imagePath, string message, string subject = "")
        {
            AndroidUtil.CallJavaStaticMethod(ANDROID_JAVA_UTILITY_CLASS, "ShareImage", imagePath, message, subject);
        }

        #endregion
    }
}
