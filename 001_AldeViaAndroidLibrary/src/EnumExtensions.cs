/*
 * Reflection helpers for enums: one reads an attribute placed on the declared field of a single
 * enum value, the other lists every value of an enum type as a typed sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AldeVia.AndroidLibrary
{
    public static class EnumExtensions
    {
        public static TAttribute GetCustomAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var enumType = value.GetType();
            var name = Enum.GetName(enumType, value);
            // Enum.GetName returns null for a value that matches no declared member, so GetField
            // then throws; a declared member without the attribute gives null.
            return enumType.GetField(name).GetCustomAttribute<TAttribute>();
        }

        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
