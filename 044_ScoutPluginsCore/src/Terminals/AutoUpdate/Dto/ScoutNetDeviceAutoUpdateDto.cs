/*
 * Decides whether a device matches an auto-update condition by comparing its firmware (as a
 * "major.build" string) or its bootloader byte against the condition's Version text, using the
 * custom comparison operators on VersionFirmwareDto. The remaining classes are data holders for
 * update rules and recommended firmwares.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.Terminals.AutoUpdate.Dto
{
    public class AutoUpdateConditionDto
    {
        public ConditionType ConditionType { get; set; }
        public VersionType VersionType { get; set; }
        public String Version { get; set; }    
        /// <summary>
        /// Returns true only when the selected comparison holds; any VersionType or ConditionType
        /// not handled below falls through to false, as does a failed comparison.
        /// </summary>
        public Boolean IsRight(byte bootloader, byte firmware, byte buildNumber)
        {
            if (VersionType == VersionType.Firmware)
            {
                // The device version is rebuilt as "firmware.buildNumber", so firmware 3 with
                // build 7 becomes "3.7", and is then compared part by part with the condition's
                // Version.
                var deviceVersion = new VersionFirmwareDto
                {
                    Version = string.Format("{0}.{1}", firmware, buildNumber)
                };
                var rightVersion = new VersionFirmwareDto
                {
                    Version = Version
                };
                if (ConditionType == ConditionType.LessThan)
                {
                    if (deviceVersion < rightVersion){
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.GreaterThan)
                {
                    if (deviceVersion > rightVersion)
                    {
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.NotEqual)
                {
                    if (deviceVersion != rightVersion)
                    {
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.Equal)
                {
                    if (deviceVersion == rightVersion)
                    {
                        return true;
                    }
                }
                
            }
            else if (VersionType == VersionType.Bootloader)
            {
                // Version must be a plain integer here; int.Parse throws a FormatException
                // otherwise, and the byte bootloader is widened to int for the comparison.
                var botloader = int.Parse(Version);
                if (ConditionType == ConditionType.LessThan)
                {
                    if (bootloader < botloader ) {
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.GreaterThan)
                {
                    if (bootloader > botloader)
                    {
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.NotEqual)
                {
                    if (bootloader != botloader)
                    {
                        return true;
                    }
                }
                else if (ConditionType == ConditionType.Equal)
                {
                    if (bootloader == botloader)
                    {
                        return true;
                    }
                }
                
            }
            return false;
        }
    }
    /// <summary>
    /// Compares "a.b" version strings numerically per part rather than as text, so "3.7" is less
    /// than "3.10".
    /// </summary>
    public class VersionFirmwareDto{
        public String Version { get; set; }
        /// <summary>
        /// Parsed on every access; a non-numeric first segment makes int.Parse throw.
        /// </summary>
        private int Part1 { get { return int.Parse(Version.Split('.')[0]); } }
        /// <summary>
        /// Needs a dot in Version, since index 1 of the split must exist; a second segment that is
        /// not a number yields null instead of throwing.
        /// </summary>
        private int? Part2 {
            get
            {
                var result = 0;
                var isNumber = int.TryParse(Version.Split('.')[1], out result);
                if (isNumber) return result;
                return null;
            }
        }
        /// <summary>
        /// A null Part2 on the right acts as a wildcard, so "3.7" == "3.x" is true because only the
        /// first parts are compared.
        /// </summary>
        public static bool operator == (VersionFirmwareDto left , VersionFirmwareDto right)
        {
            if (left.Part1 == right.Part1 && (right.Part2 == null || left.Part2 == right.Part2))
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(VersionFirmwareDto left, VersionFirmwareDto right)
        {
            if (left.Part1 != right.Part1 || (right.Part2 != null && left.Part2 != right.Part2 ))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Example: left "3.7", right "3.10" gives 3 == 3 and 7 &lt; 10, so the result is true. A
        /// null right Part2 also returns true whenever the first parts are equal, so both &lt; and
        /// &gt; can be true for the same pair.
        /// </summary>
        public static bool operator <(VersionFirmwareDto left, VersionFirmwareDto right)
        {
            if (left.Part1 < right.Part1 )
            {
                return true;
            }
            if (left.Part1 == right.Part1 && (right.Part2 == null || left.Part2 < right.Part2))
            {
                return true;
            }
            return false;
        }
        public static bool operator >(VersionFirmwareDto left, VersionFirmwareDto right)
        {
            if (left.Part1 > right.Part1)
            {
                return true;
            }
            if (left.Part1 == right.Part1 && (right.Part2 == null || left.Part2 > right.Part2))
            {
                return true;
            }
            return false;
        }
    }

    public class FirmwareDto
    {
        public IDictionary<String, String> EquipmentsAndRecommendedFirmwares { get; set; }
    }
    /// <summary>
    /// Adds no members to AutoUpdateDto and only inherits its Rule.
    /// </summary>
    public class ScoutNetDeviceAutoUpdateDto : AutoUpdateDto
    {
        
    }
    public class AutoUpdateDto
    {
        public AutoUpdateRuleDto Rule { get; set; }
    }
}
