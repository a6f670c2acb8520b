/*
 * Holds a fixed set of eight domain object type ids as static read-only Guid fields, and tells
 * whether a given id is one of them.
 */
using System;

namespace Scout.Plugins.Core.CoreDomainObjects
{
    public static class CoreDomainObject
    {
        /// <summary>
        /// Compares the argument against each of the eight fields in turn. The match is exact Guid
        /// equality, so any id outside this set returns false.
        /// </summary>
        public static bool IsCoreDomainObject(Guid domainObjectId)
        {
            return domainObjectId == Unit ||
                   domainObjectId == Terminal ||
                   domainObjectId == TerminalProfile ||
                   domainObjectId == Driver ||
                   domainObjectId == Position ||
                   domainObjectId == Department ||
                   domainObjectId == Company ||
                   domainObjectId == Account;
        }

        /// <summary>
        /// Static readonly fields are set once, when the class is first used, and cannot be
        /// reassigned afterwards, so the membership test always checks the same values.
        /// </summary>
        public static readonly Guid Unit = new Guid("0F1E3A4A-88F5-4166-9BE8-76033DD85D08");
        public static readonly Guid Terminal = new Guid("0783BE26-6398-480C-A88F-871438A01C36");
        public static readonly Guid TerminalProfile = new Guid("54E3C5C5-7EFE-49B9-AE0E-F8C44D52FA36");
        public static readonly Guid Driver = new Guid("FDF65814-5387-47CF-85EE-464FD4D87DED");
        public static readonly Guid Position = new Guid("E4B3660D-7ABB-4041-9774-4679A836DF52");
        public static readonly Guid Department = new Guid("A129B615-64C3-474F-960E-41DEE71DBC73");
        public static readonly Guid Company = new Guid("DA11E1FB-EAEF-400E-A572-1F697C681A55");
        public static readonly Guid Account = new Guid("A913A2B2-3BE6-448E-9225-BCC7EE1F911F");
    }
}
