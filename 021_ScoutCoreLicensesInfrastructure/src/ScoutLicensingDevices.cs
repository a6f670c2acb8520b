/*
 * Gives each licensed device type a fixed Guid, including ten reserve slots, and translates
 * between these Guids and integer protocol codes. ConvertFromObsolete maps a protocol code to a
 * device Guid, and ConvertToObsolete maps a Guid back to one code. The two directions are not
 * exact inverses: several codes share one Guid, while the reverse lookup returns a single chosen
 * code. Unknown input gives Guid.Empty in one direction and 0 in the other. IsScoutDevice tests
 * whether a Guid belongs to a fixed subset of these device types. All state is static readonly, so
 * no call order is needed.
 */
using System;


using Scout.Infrastructure.Devices;

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using System.CodeDom.Compiler;

namespace Scout.CoreLicenses.Infrastructure
{
    /// <summary>
    /// Each Guid field is set once during type initialization, and its summary repeats its own
    /// value.
    /// </summary>
    public static class ScoutLicensingDevices
    {
        /// <summary>
        /// 41FC71BF-C054-0308-0000-2915E007436E
        /// </summary>
        public static readonly Guid ScoutOpen = new Guid("41FC71BF-C054-0308-0000-2915E007436E");

        /// <summary>
        /// 2158A44F-6133-7AA3-0B0F-2F81C39D2947
        /// </summary>
        public static readonly Guid ScoutMt500 = new Guid("2158A44F-6133-7AA3-0B0F-2F81C39D2947");

        /// <summary>
        /// E44D8EB1-D580-d238-4B3E-C0019350FDBF
        /// </summary>
        public static readonly Guid ScoutMt600 = new Guid("E44D8EB1-D580-d238-4B3E-C0019350FDBF");

        /// <summary>
        /// 5BE56B64-3BD0-D927-F430-113B87DE1809
        /// </summary>
        public static readonly Guid ScoutMt700 = new Guid("5BE56B64-3BD0-D927-F430-113B87DE1809");

        /// <summary>
        /// 666f712a-652f-457a-ba79-6c1d10988353
        /// </summary>
        public static readonly Guid ScoutMt700_285 = new Guid("666f712a-652f-457a-ba79-6c1d10988353");

        /// <summary>
        /// 401DF906-8D54-F306-42D9-62014bd603be
        /// </summary>
        public static readonly Guid ScoutMt850Plus = new Guid("401DF906-8D54-F306-42D9-62014bd603be");

        /// <summary>
        /// bdf9e59c-eb4e-4761-8607-b091cc7a7e1d
        /// </summary>
        public static readonly Guid ScoutMt800 = new Guid("bdf9e59c-eb4e-4761-8607-b091cc7a7e1d");

        /// <summary>
        /// 31444AA8-BF13-C72F-1F55-CD4C4A50DCE9
        /// </summary>
        public static readonly Guid ScoutMt900 = new Guid("31444AA8-BF13-C72F-1F55-CD4C4A50DCE9");

        /// <summary>
        /// ccd939c2-7424-4da8-b491-668acbbc8547
        /// </summary>
        public static readonly Guid ScoutMt700_Dvr = new Guid("ccd939c2-7424-4da8-b491-668acbbc8547");

        /// <summary>
        /// 982ba656-4f81-41b3-9e38-73cbbdec7f2d
        /// </summary>
        public static readonly Guid ScoutMt900_Dvr = new Guid("982ba656-4f81-41b3-9e38-73cbbdec7f2d");

        /// <summary>
        /// 4CFDCA97-8AEC-5E8D-9043-48F6D04A7F53
        /// </summary>
        public static readonly Guid ScoutNavigatorLight = new Guid("4CFDCA97-8AEC-5E8D-9043-48F6D04A7F53");

        /// <summary>
/// 93208118-3C1B-F4FD-15CE-E67DF3EAE40B
        /// </summary>
        public static readonly Guid ScoutNavigator = new Guid("93208118-3C1B-F4FD-15CE-E67DF3EAE40B");

        /// <summary>
        /// 6a3d44cf-61f8-4387-94bc-077cfb111de4
        /// </summary>
        public static readonly Guid GelixLite = new Guid("6a3d44cf-61f8-4387-94bc-077cfb111de4");

        /// <summary>
        ///F8599F1F-90F8-4224-B3B5-EBA280F95327 
        /// </summary>
        public static readonly Guid ScoutAt100 = new Guid("F8599F1F-90F8-4224-B3B5-EBA280F95327");

        /// <summary>
        /// 3ae35cd0-7c89-40ef-9e5c-0e7440757d2c
        /// </summary>
        public static readonly Guid Reserve0 = new Guid("3ae35cd0-7c89-40ef-9e5c-0e7440757d2c");

        /// <summary>
        /// b8309156-df56-4d38-b50d-5ffa5399c132
        /// </summary>
        public static readonly Guid Reserve1 = new Guid("b8309156-df56-4d38-b50d-5ffa5399c132");

        /// <summary>
        /// 4dc3d22a-43b8-4481-80ad-e753225c71af
        /// </summary>
        public static readonly Guid Reserve2 = new Guid("4dc3d22a-43b8-4481-80ad-e753225c71af");

        /// <summary>
        /// ac888bc4-8902-4837-84d9-a1fc74af5dbc
        /// </summary>
        public static readonly Guid Reserve3 = new Guid("ac888bc4-8902-4837-84d9-a1fc74af5dbc");

        /// <summary>
        /// 259467b6-a487-4cb2-b26c-4c18dd81b200
        /// </summary>
        public static readonly Guid Reserve4 = new Guid("259467b6-a487-4cb2-b26c-4c18dd81b200");

        /// <summary>
        /// 104d589c-a775-4ef4-be1a-4393b9a87133
        /// </summary>
        public static readonly Guid Reserve5 = new Guid("104d589c-a775-4ef4-be1a-4393b9a87133");

        /// <summary>
        /// 45ece85b-b25e-459f-8602-f2dcd648dd68
        /// </summary>
        public static readonly Guid Reserve6 = new Guid("45ece85b-b25e-459f-8602-f2dcd648dd68");

        /// <summary>
        /// 975926ea-7c1d-4ad4-ab08-9dfb16fd0899
        /// </summary>
        public static readonly Guid Reserve7 = new Guid("975926ea-7c1d-4ad4-ab08-9dfb16fd0899");

        /// <summary>
        /// a97255d8-fa7b-4175-b0f5-3bcf51135c0e
        /// </summary>
        public static readonly Guid Reserve8 = new Guid("a97255d8-fa7b-4175-b0f5-3bcf51135c0e");

        /// <summary>
        /// 5130ad9b-a5fc-4d00-80b3-e1fe36ad19e9
        /// </summary>
        public static readonly Guid Reserve9 = new Guid("5130ad9b-a5fc-4d00-80b3-e1fe36ad19e9");
        
        /// <summary>
        /// Maps a protocol code to a device-type Guid through the switch below; for example, 70
        /// gives ScoutMt850Plus and 999 gives Guid.Empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid ConvertFromObsolete(int protocolCode)
        {
            // The case labels are distinct constants, so their order in the source has no effect
            // on which branch is taken.
            switch (protocolCode)
            {
                // Codes 1, 2 and 17 all give ScoutMt500. ConvertToObsolete returns 17 for
                // ScoutMt500, so 1 and 2 come back as 17 after a round trip.
                case 1:
                case 2:
                case 17:
                    return ScoutMt500;
                case 14:
                    return ScoutMt600;
                // Codes 69 through 78, and 80, all give ScoutMt850Plus, and the reverse lookup
                // returns 69 for any of them.
                case 69:
                    return ScoutMt850Plus;
                case 70:
                    return ScoutMt850Plus;
                case 72:
                    return ScoutMt850Plus;
                case 73:
                    return ScoutMt850Plus;
                case 74:
                    return ScoutMt850Plus;
                case 75:
                    return ScoutMt850Plus;
                case 76:
                    return ScoutMt850Plus;
                case 77:
                    return ScoutMt850Plus;
                case 78:
                    return ScoutMt850Plus;
                // Code 79 sits inside the ScoutMt850Plus range but maps to ScoutMt900 instead.
                case 79:
                    return ScoutMt900;
                case 80:
                    return ScoutMt850Plus;
                case 46:
                    return ScoutAt100;
                case 45:
                    return ScoutMt700_Dvr;
                case 71:
                    return ScoutMt900_Dvr;
                case 219:
                    return ScoutOpen;
                case 230:
                    return ScoutNavigator;
                case 245:
                    return ScoutMt700;
                case 246:
                     return ScoutMt700_285;
                case 234:
                    return ScoutNavigatorLight;
                case 301:
                    return GelixLite;
                // Each reserve code here is 500 plus the reserve number, for example 503 gives
                // Reserve3.
                case 500:
                    return Reserve0;
                case 502:
                    return Reserve2;
                case 503:
                    return Reserve3;
                case 504:
                    return Reserve4;
                case 505:
                    return Reserve5;
                case 506:
                    return Reserve6;
                case 507:
                    return Reserve7;
                case 508:
                    return Reserve8;
                case 509:
                    return Reserve9;
                // Any code without a case, including 0 and negative values, yields Guid.Empty, so
                // callers must compare against Guid.Empty to detect an unknown code.
                default:
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// Compares deviceType with each field in turn and returns the code of the first match. For
        /// example, ScoutMt850Plus gives 69, and ConvertFromObsolete(69) gives ScoutMt850Plus back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertToObsolete(Guid deviceType)
        {
            if (deviceType == ScoutOpen) return 219;
            if (deviceType == ScoutMt600) return 14;
            if (deviceType == ScoutMt700) return 245;
            if (deviceType == ScoutMt700_285) return 246;
            if (deviceType == ScoutMt500) return 17;
            if (deviceType == ScoutMt850Plus) return 69;
            if (deviceType == ScoutMt900) return 79;
            if (deviceType == ScoutNavigatorLight) return 234;
            if (deviceType == ScoutNavigator) return 230;
            if (deviceType == GelixLite) return 301;
            if (deviceType == ScoutAt100) return 46;
            if (deviceType == Reserve0) return 500;
            if (deviceType == ScoutMt700_Dvr) return 45;
            if (deviceType == ScoutMt900_Dvr) return 71;
            if (deviceType == Reserve2) return 502;
            if (deviceType == Reserve3) return 503;
            if (deviceType == Reserve4) return 504;
            if (deviceType == Reserve5) return 505;
            if (deviceType == Reserve6) return 506;
            if (deviceType == Reserve7) return 507;
            if (deviceType == Reserve8) return 508;
            if (deviceType == Reserve9) return 509;
            
            // Any unmatched Guid, including Guid.Empty, returns 0; ConvertFromObsolete has no case
            // for 0, so a round trip from an unknown Guid ends at Guid.Empty.
            return 0;
        }

        /// <summary>
        /// Returns true only for the ten device types listed below. It returns false for
        /// ScoutMt850Plus, ScoutMt800, ScoutAt100, GelixLite, every reserve slot and Guid.Empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsScoutDevice(Guid deviceType)
        {
            return deviceType == ScoutOpen ||
                   deviceType == ScoutMt500 ||
                   deviceType == ScoutMt600 ||
                   deviceType == ScoutMt700 ||
                   deviceType == ScoutMt700_285 ||
                   deviceType == ScoutNavigatorLight ||
                   deviceType == ScoutNavigator ||
                   deviceType == ScoutMt700_Dvr ||
                   deviceType == ScoutMt900_Dvr ||
                   deviceType == ScoutMt900;
        }
    }
}
