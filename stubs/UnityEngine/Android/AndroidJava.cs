// Stand-in for Unity's Android bridges UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy and
// AndroidJNI. There is no Java VM here: calls do nothing, and calls that return a value return its default
// (a blank Java object for an object). A proxy handed to Java (a native dialog's callback) is kept in
// AndroidJavaProxy.Pending, where a host or test answers it as the device would, through Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal AndroidJavaObject() { }

        internal string className { get; set; }

        public void Call(string methodName, params object[] args) { Answer<object>(args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>(args);

        public void CallStatic(string methodName, params object[] args) { Answer<object>(args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>(args);

        public FieldType Get<FieldType>(string fieldName) => Answer<FieldType>(null);

        public FieldType GetStatic<FieldType>(string fieldName) => Answer<FieldType>(null);

        public void SetStatic<FieldType>(string fieldName, FieldType value) { }

        public void Dispose() { }

        static ReturnType Answer<ReturnType>(object[] args)
        {
            foreach (object arg in args ?? new object[0])
                if (arg is AndroidJavaProxy proxy) AndroidJavaProxy.Pending.Add(proxy);
            if (typeof(ReturnType) == typeof(AndroidJavaClass)) return (ReturnType)(object)new AndroidJavaClass(null);
            if (typeof(ReturnType) == typeof(AndroidJavaObject)) return (ReturnType)(object)new AndroidJavaObject();
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }

    // A C# object standing for a Java interface; Java calls it through Invoke, which finds the C# method by name.
    public class AndroidJavaProxy
    {
        public static readonly List<AndroidJavaProxy> Pending = new List<AndroidJavaProxy>();

        static AndroidJavaProxy() { StandIn.Host.Resetting += Pending.Clear; }

        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            Pending.Remove(this);
            GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                ?.Invoke(this, args);
            return null;
        }
    }

    public static class AndroidJNI
    {
        public static int PushLocalFrame(int capacity) => 0;
        public static IntPtr PopLocalFrame(IntPtr ptr) => IntPtr.Zero;
    }
}
