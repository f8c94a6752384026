// Stand-in of Unity's Java bridge. A call by Java class and method name goes to the C# class that
// stands in for the Java side (stubs/Plugins), found by its full name: the Java class
// "com.unity3d.player.UnityPlayer" is the C# class com.unity3d.player.UnityPlayer ("$" becomes "+").
// Objects that come back are wrapped in AndroidJavaObject; proxies are handed over as they are and
// called back through Invoke, on whatever thread the Java side uses.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message, Exception inner = null) : base(message, inner) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal Type type;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            target = Construct(type, args);
        }

        protected AndroidJavaObject() { }

        internal AndroidJavaObject(object target) { this.target = target; type = target.GetType(); }

        internal static Type FindClass(string className)
        {
            string name = className.Replace('/', '.').Replace('$', '+');
            Type t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            if (t == null)
            {
                try { t = Assembly.Load("Plugins").GetType(name); } catch (Exception) { }
            }
            if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        static object Construct(Type type, object[] args)
        {
            object[] a = Unwrap(args);
            foreach (ConstructorInfo c in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Fits(c.GetParameters(), a)) return c.Invoke(Convert(c.GetParameters(), a));
            throw new AndroidJavaException("java.lang.NoSuchMethodError: <init> of " + type.FullName);
        }

        static object[] Unwrap(object[] args) => (args ?? new object[0]).Select(x => x is AndroidJavaObject j && !(x is AndroidJavaClass) ? j.target : x).ToArray();

        static bool Fits(ParameterInfo[] ps, object[] a)
        {
            if (ps.Length != a.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type p = ps[i].ParameterType;
                if (a[i] == null) { if (p.IsValueType) return false; continue; }
                // Any primitive argument fits any primitive parameter and is converted by Convert
                // below. Unity builds the Java signature from the argument types, so there an int
                // argument does not find a method that takes float or long.
                if (!p.IsInstanceOfType(a[i]) && !(p.IsPrimitive && a[i].GetType().IsPrimitive)) return false;
            }
            return true;
        }

        static object[] Convert(ParameterInfo[] ps, object[] a) =>
            a.Select((x, i) => x != null && ps[i].ParameterType.IsPrimitive && x.GetType() != ps[i].ParameterType ? System.Convert.ChangeType(x, ps[i].ParameterType) : x).ToArray();

        internal static object Invoke(Type type, object target, string methodName, object[] args, bool isStatic)
        {
            object[] a = Unwrap(args);
            // Call searches static methods as well as instance ones, so it can also reach a static
            // method. Unity's Call looks up instance methods only.
            var flags = BindingFlags.Public | BindingFlags.NonPublic | (isStatic ? BindingFlags.Static : BindingFlags.Instance | BindingFlags.Static);
            MethodInfo m = type.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && Fits(x.GetParameters(), a));
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in " + type.FullName);
            try { return m.Invoke(m.IsStatic ? null : target, Convert(m.GetParameters(), a)); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message, e.InnerException); }
        }

        internal static T Wrap<T>(object value)
        {
            if (value == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value as AndroidJavaObject ?? new AndroidJavaObject(value));
            if (value is T t) return t;
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Invoke(type, target, methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) => Wrap<T>(Invoke(type, target, methodName, args, false));
        public void CallStatic(string methodName, params object[] args) { Invoke(type, null, methodName, args, true); }
        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Invoke(type, null, methodName, args, true));

        public T GetStatic<T>(string fieldName) => Wrap<T>(Field(fieldName));

        object Field(string fieldName)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            FieldInfo f = type.GetField(fieldName, flags);
            if (f != null) return f.GetValue(null);
            PropertyInfo p = type.GetProperty(fieldName, flags);
            if (p != null) return p.GetValue(null);
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName + " in " + type.FullName);
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity, which releases the reference to the
        /// Java object.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { type = FindClass(className); }
    }

    /// <summary>A C# object implementing a Java interface; the Java side calls it through Invoke.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterfaceName;
        public AndroidJavaProxy(string javaInterface) { javaInterfaceName = javaInterface; }

        /// <summary>Calls this proxy's method of that name; objects from the Java side arrive wrapped
        /// in AndroidJavaObject, strings and numbers as they are.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in proxy " + javaInterfaceName);
            object[] wrapped = args.Select(a => a == null || a is string || a.GetType().IsPrimitive || a is AndroidJavaObject || a is AndroidJavaProxy ? a : new AndroidJavaObject(a)).ToArray();
            object result = m.Invoke(this, wrapped);
            return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result);
        }
    }
}
