// Device stand-in: Java.Lang (Object, Class, Throwable and exceptions), written from what the app calls.
using System;

namespace Java.Lang
{
    public partial class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        /// <summary>
        /// Does nothing here, unlike Xamarin's Java.Lang.Object, which releases its Java peer.
        /// </summary>
        public void Dispose() { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public sealed partial class String : Object
    {
        readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }

    public partial class Class : Object
    {
        readonly Type _type;

        public Class(Type type)
        {
            _type = type;
        }

        public string SimpleName => _type.Name;

        public Reflect.Field GetDeclaredField(string name)
        {
            // Without DeclaredOnly, this also finds public fields inherited from base types,
            // unlike Java's getDeclaredField, which only sees fields the class itself declares.
            var field = _type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (field == null)
                throw new NoSuchFieldException(name);
            return new Reflect.Field(field);
        }
    }

    public partial class Throwable : System.Exception
    {
        public Throwable() { }

        public Throwable(string message, System.Exception inner = null) : base(message, inner) { }

        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
    }

    public partial class Exception : Throwable
    {
        public Exception() { }

        public Exception(string message) : base(message) { }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    public partial class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }

    public partial class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message) { }
    }

    public partial class NoSuchFieldException : Exception
    {
        public NoSuchFieldException(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    public partial class Field : Java.Lang.Object
    {
        readonly System.Reflection.FieldInfo _field;

        public Field(System.Reflection.FieldInfo field)
        {
            _field = field;
        }

        /// <summary>
        /// Ignored here: Set writes private fields even when this is false, where Java throws
        /// IllegalAccessException.
        /// </summary>
        public bool Accessible { get; set; }

        public void Set(Java.Lang.Object obj, Java.Lang.Object value) => _field.SetValue(obj, value);
    }
}

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method)]
    public partial class ExportAttribute : Attribute
    {
    }
}

// Namespaces the code imports without using a type of them (a namespace needs a type to be imported).
namespace Java.Nio.Channels
{
    public partial class FileChannel : Java.Lang.Object { }
}

namespace Java.Net
{
    public partial class URL : Java.Lang.Object { }
}

namespace Java.Security
{
    public partial class MessageDigest : Java.Lang.Object { }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit { Milliseconds }
}
