// Stand-in for Unity's Android bridge (AndroidJavaClass/AndroidJavaObject): the one class the game asks
// for, com.unity3d.player.UnityPlayer, hands its currentActivity, the native SDK stand-in (NativeHost).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName == "currentActivity") return (FieldType)(object)new AndroidJavaObject { target = NativeHost.activity };
            throw new Exception("java.lang.NoSuchFieldError: " + fieldName);
        }
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            if (target is NativeHost host && methodName == "invoke") return (ReturnType)(object)host.invoke((int)args[0], (string)args[1]);
            throw new Exception("java.lang.NoSuchMethodError: " + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer") throw new Exception("java.lang.ClassNotFoundException: " + className);
        }
    }
}
