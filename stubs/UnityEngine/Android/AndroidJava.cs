// Stand-in for Unity's Android bridges UnityEngine.AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy and
// AndroidJNI. There is no Java VM here: calls do nothing, and calls that return a value return its default
// (null for an object).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal AndroidJavaObject() { }

        internal string className { get; set; }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default(ReturnType);

        public void CallStatic(string methodName, params object[] args) { }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => default(ReturnType);

        public FieldType Get<FieldType>(string fieldName) => default(FieldType);

        public FieldType GetStatic<FieldType>(string fieldName) => default(FieldType);

        public void SetStatic<FieldType>(string fieldName, FieldType value) { }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { this.className = className; }
    }

    // A C# object standing for a Java interface; Java never calls it here.
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
    }

    public static class AndroidJNI
    {
        public static int PushLocalFrame(int capacity) => 0;
        public static IntPtr PopLocalFrame(IntPtr ptr) => IntPtr.Zero;
    }
}
