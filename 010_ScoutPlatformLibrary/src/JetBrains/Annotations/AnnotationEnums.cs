/*
 * Flag and condition enums used by the JetBrains annotation attributes; being internal, they only
 * serve this assembly.
 */
using System;

namespace JetBrains.Annotations
{
    internal enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    internal enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// UpdatedContent includes the ModifyExistingContent bit, so its value is 6.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4,
    }

    [Flags]
    internal enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and fixed-constructor instantiation, giving 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    internal enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members,
    }
}
