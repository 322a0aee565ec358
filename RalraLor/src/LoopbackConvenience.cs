/*
 * Declares a registry value kind enum whose member names and numbers mirror .NET's
 * Microsoft.Win32.RegistryValueKind, and a three-member application enum.
 */
using System;


namespace RalraLor
{
    namespace Common
    {
        namespace LoopbackManager
        {
            public enum RegistryValueKind
            {
                None = -1,
                /// <summary>
                /// Implicit numbering continues from None = -1, so Unknown is 0 through DWord = 4,
                /// then jumps to the explicit 7 and 11.
                /// </summary>
                Unknown,
                String,
                ExpandString,
                Binary,
                DWord,
                MultiString = 7,
                QWord = 11

            }

            public enum HelloApp
            {
                /// <summary>
                /// Implicitly numbered 0, 1 and 2 in declaration order.
                /// </summary>
                Chrome,
                Dropbox,
                ZenleRen
            }
        }
    }
}
