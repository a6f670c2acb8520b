using System;

namespace Scout.Plugins.Core.Client.Units
{
    /// <summary>
    /// Unit group ids are Guids that carry an int: positive for groups built from server scopes,
    /// negative for the groups the user makes. The int is kept in the first four bytes, the rest are zero.
    /// </summary>
    public static class UnitGroupIdConverter
    {
        public static Guid IntToGuid(int value)
        {
            return new Guid(value, 0, 0, new byte[8]);
        }

        public static int GuidToInt(Guid id)
        {
            return BitConverter.ToInt32(id.ToByteArray(), 0);
        }

        /// <summary>
        /// True when every byte after the int is zero, i.e. the id came from <see cref="IntToGuid"/>.
        /// </summary>
        public static bool IsGuidBasedOnInt(Guid id)
        {
            var bytes = id.ToByteArray();
            for (var i = 4; i < bytes.Length; i++)
            {
                if (bytes[i] != 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
