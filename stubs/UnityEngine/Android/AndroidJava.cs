// Stand-in for Unity's Android bridges UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy and
// AndroidJNI. There is no Java VM here: calls do nothing, and calls that return a value return its default
// (a blank Java object for an object). A proxy handed to Java (a native dialog's callback) is kept in
// AndroidJavaProxy.Pending, where a host or test answers it as the device would, through Invoke. Every call is
// kept in AndroidJavaObject.Calls (what an intent or share sheet was given); java.io.File.exists answers from
// the file system, which is the device's own here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

        object[] args = new object[0];

        /// <summary>Every call on a Java object or class, as "class.method(arg, ...)"; cleared on a host reset.</summary>
        public static readonly List<string> Calls = new List<string>();

        static AndroidJavaObject() { StandIn.Host.Resetting += Calls.Clear; }

        internal AndroidJavaObject() { }

        internal string className { get; set; }

        public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>(methodName, args);

        public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => Answer<ReturnType>(methodName, args);

        public FieldType Get<FieldType>(string fieldName) => Answer<FieldType>(null, null);

        public FieldType GetStatic<FieldType>(string fieldName) => Answer<FieldType>(null, null);

        public void SetStatic<FieldType>(string fieldName, FieldType value) { }

        public void Dispose() { }

        ReturnType Answer<ReturnType>(string methodName, object[] args)
        {
            if (methodName != null) Calls.Add(className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
            if (className == "java.io.File" && methodName == "exists") return (ReturnType)(object)System.IO.File.Exists((string)this.args[0]);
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
