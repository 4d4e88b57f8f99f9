/*
 * Stand-in for Unity's bridge to Java (JNI). A Java class name resolves to the stand-in C# class of
 * the same full name in stubs/, a namespace per Java package; calls go by method name and argument
 * count through reflection. Java objects travel as AndroidJavaObject; a getter read as another type
 * throws, as through JNI.
 */
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly Type type;
        private readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaClass(className);
            instance = type.GetConstructors().First(c => c.GetParameters().Length == args.Length).Invoke(Unwrap(args));
        }

        protected AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        internal static AndroidJavaObject Wrap(object javaObject)
        {
            return javaObject == null ? null : new AndroidJavaObject(javaObject.GetType(), javaObject);
        }

        /// <summary>
        /// Releases the JNI reference; here the C# object is all there is, so nothing is held.
        /// </summary>
        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(Invoke(methodName, args));
        }

        protected object Invoke(string methodName, object[] args)
        {
            MethodInfo method = type.GetMethods()
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length && m.IsStatic == (instance == null))
                ?? throw new MissingMethodException(type.FullName, methodName);
            return method.Invoke(instance, Unwrap(args));
        }

        protected static T Result<T>(object result)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)Wrap(result) : (T)result;
        }

        private static object[] Unwrap(object[] args)
        {
            return args.Select(a => a is AndroidJavaObject javaObject ? javaObject.instance : a).ToArray();
        }

        protected static Type JavaClass(string className)
        {
            return typeof(AndroidJavaObject).Assembly.GetType(className)
                ?? throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClass(className), null)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(type.GetField(fieldName).GetValue(null));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(Invoke(methodName, args));
        }
    }

    /// <summary>
    /// A C# object that Java calls as an implementation of the named Java interface.
    /// </summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        /// <summary>
        /// The Java side's call of one of the interface's methods: Java objects are handed over as
        /// AndroidJavaObject, strings and primitives as they are.
        /// </summary>
        public void Invoke(string methodName, params object[] args)
        {
            GetType().GetMethods()
                .First(m => m.Name == methodName && m.GetParameters().Length == args.Length)
                .Invoke(this, args.Select(a => a == null || a is string || a.GetType().IsPrimitive ? a : AndroidJavaObject.Wrap(a)).ToArray());
        }
    }
}
