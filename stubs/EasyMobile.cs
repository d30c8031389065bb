// Stand-in for EasyMobile's Android Java bridge and its recorded clip type: the bridge prints and records each call.
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public static class AndroidUtil
    {
        /// <summary>
        /// Each call as "className.methodName(arg, arg, ...)".
        /// </summary>
        public static readonly List<string> Calls = new List<string>();

        public static void CallJavaStaticMethod(string className, string methodName, params object[] args)
        {
            string call = className + "." + methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Debug.Log("Android: " + call);
        }
    }

    /// <summary>
    /// A recorded clip; this one has no frames.
    /// </summary>
    public class AnimatedClip
    {
    }
}
