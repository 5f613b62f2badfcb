// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject): each Java class named is served by
// the C# class of the same full name in stubs/Android, which stands in for it; each call goes to that class or object.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly Type type;
        private readonly object instance;

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, instance, args));

        public T GetStatic<T>(string fieldName) => Wrap<T>(type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null));

        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(methodName, null, args));

        public void CallStatic(string methodName, params object[] args) => Invoke(methodName, null, args);

        private object Invoke(string methodName, object target, object[] args)
        {
            var method = type.GetMethods(BindingFlags.Public | (target == null ? BindingFlags.Static : BindingFlags.Instance))
                .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            return method.Invoke(target, args.Select(arg => arg is AndroidJavaObject ? ((AndroidJavaObject)arg).instance : arg).ToArray());
        }

        private static T Wrap<T>(object value) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Find(className), null) { }

        private static Type Find(string className) =>
            typeof(AndroidJavaClass).Assembly.GetType(className) ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
    }
}
