using UnityEngine;

namespace Briteto
{
    public class TDebug
    {
        public static void Log(object message)
        {
#if UNITY_EDITOR
            Debug.Log(message);
#endif
        }

        public static void LogWarning(object message)
        {
#if UNITY_EDITOR
            Debug.LogWarning(message);
#endif
        }

        public static void LogWarning(object message, UnityEngine.Object context)
        {
#if UNITY_EDITOR
            Debug.LogWarning(message, context);
#endif
        }

        public static void LogError(object message)
        {
#if UNITY_EDITOR
            Debug.LogError(message);
#endif
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
#if UNITY_EDITOR
            Debug.LogError(message, context);
#endif
        }

    }
}
