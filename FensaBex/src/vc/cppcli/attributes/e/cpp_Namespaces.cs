/*
 * Declares ten assembly-level attribute types, one in each namespace from e to n, all named
 * CppInlineNamespaceAttribute and identical in shape. Each may appear many times on one assembly.
 * Its constructor stores nothing, so the string argument survives only in the assembly's attribute
 * metadata, where reflection such as CustomAttributeData can read it; no property exposes it.
 */
namespace vc.cppcli.attributes.e
{
    using System;

    /// <summary>
    /// AllowMultiple lets one assembly carry several instances, each with its own string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        /// <summary>
        /// A_0 is discarded; no field or property keeps it.
        /// </summary>
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.f
{
    using System;

    /// <summary>
    /// Same shape as the type in namespace e; the separate namespace keeps the two identically
    /// named types from clashing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.g
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.h
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.i
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.j
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.k
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.l
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.m
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
namespace vc.cppcli.attributes.n
{
    using System;

    /// <summary>
    /// The last of the ten copies; it behaves exactly like the others.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple=true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string A_0)
        {
        }
    }
}
