// Stand-in for Unity's Android Java bridge (no Java VM): calls go to Java-side stand-ins registered by class name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// The Java side of one class: answers the static and instance calls made on it. A method it
    /// does not know returns false, and the call is logged and does nothing.
    /// </summary>
    public abstract class JavaSide
    {
        /// <summary>The Java class name this stand-in answers for.</summary>
        public abstract string ClassName { get; }

        public virtual bool Call(string methodName, object[] args, out object result)
        {
            result = null;
            return false;
        }

        public virtual bool CallStatic(string methodName, object[] args, out object result)
        {
            result = null;
            return false;
        }

        public virtual bool GetStatic(string fieldName, out object result)
        {
            result = null;
            return false;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public const string UnityPlayerClassName = "com.unity3d.player.UnityPlayer";

        /// <summary>The class of UnityPlayer.currentActivity; the activity stand-in registers under it.</summary>
        public const string ActivityClassName = "com.unity3d.player.UnityPlayerActivity";

        private static readonly Dictionary<string, JavaSide> sides = new Dictionary<string, JavaSide>();
        private static bool defaultsLoaded;
        private static int nextHandle;

        private readonly string className;
        private readonly IntPtr handle;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            // Constructor arguments are ignored and no Java object is made, unlike Unity, which
            // runs the Java constructor; the handle only counts objects, so GetRawObject gives 1,
            // 2, 3 rather than a JNI reference.
            nextHandle++;
            handle = new IntPtr(nextHandle);
        }

        /// <summary>
        /// Makes impl answer for className, over any stand-in registered before. The stand-ins of
        /// this assembly (every JavaSide with a public parameterless constructor) are registered
        /// on first use.
        /// </summary>
        public static void Register(string className, JavaSide impl)
        {
            LoadDefaults();
            sides[className] = impl;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args, false);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(Invoke(methodName, args, false));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args, true);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(Invoke(methodName, args, true));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == UnityPlayerClassName && fieldName == "currentActivity")
            {
                return Convert<FieldType>(new AndroidJavaObject(ActivityClassName));
            }

            JavaSide side = Find(className);
            object result;
            // A missing field is logged and gives the default value here, while Unity throws an
            // exception.
            if (side == null || !side.GetStatic(fieldName, out result))
            {
                Debug.Log("[AndroidJava] " + className + "." + fieldName + " has no stand-in; default value used");
                return default(FieldType);
            }
            return Convert<FieldType>(result);
        }

        public IntPtr GetRawObject()
        {
            return handle;
        }

        /// <summary>
        /// Empty here; in Unity, Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose()
        {
        }

        private object Invoke(string methodName, object[] args, bool isStatic)
        {
            if (args == null)
            {
                args = new object[0];
            }

            // The activity runs the runnable on its UI thread, i.e. later and never inside the call.
            if (!isStatic && className == ActivityClassName && methodName == "runOnUiThread")
            {
                AndroidJavaRunnable runnable = args.Length > 0 ? args[0] as AndroidJavaRunnable : null;
                if (runnable != null)
                {
                    FrameLoop.Post(delegate { runnable(); });
                }
                return null;
            }

            JavaSide side = Find(className);
            object result = null;
            bool handled = false;
            if (side != null)
            {
                handled = isStatic
                    ? side.CallStatic(methodName, args, out result)
                    : side.Call(methodName, args, out result);
            }
            // Unity throws when the Java method cannot be found; here the call is logged and gives
            // null, so typed calls return default values.
            if (!handled)
            {
                Debug.Log("[AndroidJava] " + className + "." + methodName + " has no stand-in; call ignored");
                return null;
            }
            return result;
        }

        private static JavaSide Find(string className)
        {
            LoadDefaults();
            JavaSide side;
            if (className != null && sides.TryGetValue(className, out side))
            {
                return side;
            }
            return null;
        }

        private static void LoadDefaults()
        {
            if (defaultsLoaded)
            {
                return;
            }
            defaultsLoaded = true;

            Type[] types = typeof(JavaSide).Assembly.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                Type type = types[i];
                if (type.IsAbstract || !typeof(JavaSide).IsAssignableFrom(type))
                {
                    continue;
                }
                ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                {
                    continue;
                }
                JavaSide side = (JavaSide)constructor.Invoke(null);
                sides[side.ClassName] = side;
            }
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            return (T)System.Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
