/*
 * Defines exception types, including one that carries both a primary and a later nested error,
 * plus a handler stack that runs registered callbacks when the application domain unloads or the
 * process exits. ModuleLoadExceptionHandlerException keeps the primary error as InnerException and
 * the second as NestedException, and preserves both through serialization and ToString.
 * ModuleUninitializer is a single shared instance: AddHandler pushes callbacks under a lock, and
 * SingletonDomainUnload invokes them under the same lock when either event fires.
 */
namespace d
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    /// <summary>
    /// Adds nothing to System.Exception; the protected constructor lets it be rebuilt from
    /// serialized data.
    /// </summary>
    [Serializable]
    internal class Exception : System.Exception
    {
        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

namespace d
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        /// <summary>
        /// Message text that describes a failure raised after the primary one.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }
}

namespace d
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The placeholders are {0} for the type, {1} the message, {2} the primary (inner)
        /// exception text and {3} the nested exception text.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception _nestedException;

        /// <summary>
        /// Reads back the entry that GetObjectData stores under "NestedException". The two keys
        /// must stay equal, or GetValue finds no entry and deserialization fails.
        /// </summary>
        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Type type = typeof(System.Exception);
            this.NestedException = (System.Exception) info.GetValue("NestedException", type);
        }

        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        /// <summary>
        /// Writes the base data first, then adds the nested exception, so the serialized form holds
        /// message, inner exception and nested exception together.
        /// </summary>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            Type type = typeof(System.Exception);
            System.Exception nestedException = this.NestedException;
            info.AddValue("NestedException", nestedException, type);
        }

        public System.Exception NestedException
        {
            get
            {
                return this._nestedException;
            }
            set
            {
                this._nestedException = value;
            }
        }

        /// <summary>
        /// A null inner exception, nested exception or message each becomes an empty string. For
        /// example, with message "load", no inner exception and a nested X, the result has a header
        /// line with the type and "load", an empty primary block, and X.ToString() inside the
        /// nested block.
        /// </summary>
        public override string ToString()
        {
            string nestedText;
            string primaryText;
            if (base.InnerException != null)
            {
                primaryText = base.InnerException.ToString();
            }
            else
            {
                primaryText = string.Empty;
            }
            if (this.NestedException != null)
            {
                nestedText = this.NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            // Slot 0 is the runtime type, so a subclass prints its own name.
            object[] args = new object[] { base.GetType(), null, null, null };
            args[1] = (base.Message != null) ? base.Message : string.Empty;
            args[2] = (primaryText != null) ? primaryText : string.Empty;
            args[3] = (nestedText != null) ? nestedText : string.Empty;
            return string.Format(formatString, args);
        }
    }
}

namespace d
{
    using System;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.ConstrainedExecution;
    using System.Security;
    using System.Security.Permissions;
    using System.Threading;

    /// <summary>
    /// Because this inherits Stack, the enumeration in SingletonDomainUnload runs the most recently
    /// added handler first.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// The lock shared by AddHandler and SingletonDomainUnload; it has to exist before any
        /// handler is pushed.
        /// </summary>
        private static object @lock;
        internal static ModuleUninitializer _ModuleUninitializer;

        /// <summary>
        /// PrepareDelegate readies the handler ahead of time, so invoking it during unload needs no
        /// further preparation. Passing lockTaken to Monitor.Enter lets the finally block call Exit
        /// only if the lock was actually taken.
        /// </summary>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Creates the lock before the instance, because Monitor.Enter on a null object would throw
        /// once a handler is added or an unload event fires.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        /// <summary>
        /// The constructor is private, so the static field holds the only instance; the same
        /// delegate is attached to both DomainUnload and ProcessExit.
        /// </summary>
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        /// <summary>
        /// Enumerates without popping, so handlers stay on the stack after they run, and each
        /// receives the event's source and arguments. An exception from one handler ends the loop
        /// for the rest, but the finally blocks still dispose the enumerator if it is IDisposable
        /// and release the lock.
        /// </summary>
        [SecurityCritical, PrePrepareMethod]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                IEnumerator enumerator = this.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        EventHandler current = (EventHandler) enumerator.Current;
                        current(source, arguments);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}

namespace d
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;
    using System.Security.Permissions;

    /// <summary>
    /// The public constructor sets no message or inner exception, so the type itself carries the
    /// information.
    /// </summary>
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
