/*
 * Declares a memberless marker attribute for classes, enums and structs, repeatable and not
 * inherited.
 */
using System;

namespace System
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
    public sealed class SerializableAttribute : Attribute
    {
        public SerializableAttribute() { }
    }
}
