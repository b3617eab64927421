/*
 * Wraps a .NET value in a Java.Lang.Object for APIs that need Java objects.
 */
using Java.Lang;
using Object = Java.Lang.Object;

namespace AldeVia.AndroidLibrary.Util
{
    public class JavaObject<T> : Object
    {
        public JavaObject(T obj)
        {
            Value = obj;
        }

        public T Value { get; private set; }
    }
}
