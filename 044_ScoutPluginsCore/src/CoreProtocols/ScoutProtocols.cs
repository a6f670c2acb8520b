/*
 * Defines fixed GUIDs for the known device data protocols and converts between them and legacy
 * integer protocol codes. ConvertFromObsolete and ConvertToObsolete both fall back to ScoutOpen
 * codes for anything they do not list, so a round trip keeps only the protocols that both methods
 * name. IsCoreScoutProtocol tests whether a GUID belongs to a fixed subset of these values.
 */
using System;

namespace Scout.Plugins.Core.CoreProtocols
{
    public static class ScoutProtocols
    {
        /// <summary>
        /// SocketDataProvider and ScoutOpen hold the same GUID, so any comparison against one also
        /// matches the other.
        /// </summary>
        public static readonly Guid SocketDataProvider = new Guid("30E2CB35-FD62-47A2-B549-75920B2BD4FA");
        public static readonly Guid ScoutOpen = new Guid("30E2CB35-FD62-47A2-B549-75920B2BD4FA");
        public static readonly Guid ScoutMt500 = new Guid("D1023E42-C080-4FE8-B7EF-BC5C0F5767A7");
        public static readonly Guid ScoutMt600 = new Guid("CED02B21-5EF9-4079-B28D-873F7904A9E5");
        public static readonly Guid ScoutData = new Guid("74A7D296-42BF-4C0E-B5DF-95C6FC2AE488");
        public static readonly Guid ScoutMt700 = new Guid("5EA09AFB-0467-4E2F-B9A5-FA59D62D8720");
        public static readonly Guid ScoutMt700_285 = new Guid("4B7CEB9E-49E7-4D64-A6F6-E22FD3571F52");
        public static readonly Guid GelixLite = new Guid("247B381A-0CA4-41ED-861F-217BE78F3EF9");
        public static readonly Guid ScoutNavigatorLight = new Guid("007AFD31-20F5-4111-B6CD-94A1A891CF26");
        public static readonly Guid ScoutNavigator = new Guid("32D33619-8226-4CC3-8CFB-723D300785E7");
        public static readonly Guid ScoutBeacon= new Guid("D5408DD3-A991-4A85-AE92-58FCBB750E37");
        /// <summary>
        /// The Guid constructor accepts the surrounding braces, and they do not change the value.
        /// </summary>
        public static readonly Guid Egts = new Guid("{524D470E-9BD2-404F-AFB4-AD04D936DCC4}");
        public static readonly Guid ScoutAt100 = new Guid("645E6C04-4990-4FA3-93B3-E16B0407371F");

        /// <summary>
        /// Protocols of this client; a server that stores them must be given the same values.
        /// </summary>
        public static readonly Guid ScoutMt800 = new Guid("960AB660-9BFA-4F60-B37C-5AC5B265FBE5");
        /// <summary>
        /// None of the GUIDs from ScoutMt800 down appear in the conversion methods or in
        /// IsCoreScoutProtocol, so ConvertToObsolete returns 219 for each of them and
        /// IsCoreScoutProtocol returns false.
        /// </summary>
        public static readonly Guid Navtelecom = new Guid("B33EB9A4-4678-4025-896D-C40C40DCDE80");
        public static readonly Guid ScoutTranslation = new Guid("7573BC3D-AEB2-4531-BA02-0047D1000FF6");
        public static readonly Guid Teltonika = new Guid("2075569A-FAFD-41EB-842F-2654118B72F1");
        public static readonly Guid ArusNavi = new Guid("6BD740DB-9218-40EC-9E92-3CC23BE5A65C");
        public static readonly Guid Omnicomm = new Guid("289910A3-9936-47C4-A8D9-DBDFD8A57008");
        public static readonly Guid Galileo = new Guid("C7A80835-3EC2-4CFF-8B05-5FA4CDF5DD6B");
        public static readonly Guid TaltetixIPS_2_0 = new Guid("C2DCB34D-1029-4536-BA15-1B66880D66A8");
        public static readonly Guid Adm = new Guid("C823219B-33F7-4546-8007-106961137958");

        /// <summary>
        /// Maps a legacy code to a protocol GUID. Several codes can share one protocol, and an
        /// unlisted code returns ScoutOpen. Example: 1, 2 and 17 all give ScoutMt500, and 217 is
        /// not listed but still gives ScoutOpen through the fallback.
        /// </summary>
        public static Guid ConvertFromObsolete(int protocolCode)
        {
            switch (protocolCode)
            {
                case 1:
                case 2:
                case 17:
                    return ScoutMt500;
                case 14:
                    return ScoutMt600;
                case 40:
                    return ScoutBeacon;
                case 219:
                    return ScoutOpen;
                case 230:
                    return ScoutNavigator;
                case 234:
                    return ScoutNavigatorLight;
                case 243:
                    return Egts;
                case 245:
                    return ScoutMt700;
                case 246:
                    return ScoutMt700_285;
                case 301:
                    return GelixLite;
                case 46:
                    return ScoutAt100;
            }

            return ScoutOpen;
        }

        /// <summary>
        /// Maps a GUID back to a legacy code. It returns 17 for ScoutMt500, one of that protocol's
        /// three legacy codes, and 217 for ScoutOpen rather than the 219 that ConvertFromObsolete
        /// lists. Any GUID not matched here, such as ScoutData, returns 219, which converts back to
        /// ScoutOpen.
        /// </summary>
        public static int ConvertToObsolete(Guid deviceType)
        {
            if (deviceType == ScoutOpen)
                return 217;
            if (deviceType == ScoutMt600)
                return 14;
            if (deviceType == ScoutMt700)
                return 245;
            if (deviceType == ScoutMt700_285)
                return 246;
            if (deviceType == ScoutMt500)
                return 17;
            if (deviceType == ScoutNavigatorLight)
                return 234;
            if (deviceType == ScoutNavigator)
                return 230;
            if (deviceType == GelixLite)
                return 301;
            if (deviceType == ScoutBeacon)
                return 40;
            if (deviceType == Egts)
                return 243;
            if (deviceType == ScoutAt100)
                return 46;
            
            return 219;
        }

        /// <summary>
        /// Returns true for eleven GUIDs, and Egts is not among them. Because SocketDataProvider
        /// equals ScoutOpen, it also returns true for SocketDataProvider.
        /// </summary>
        public static bool IsCoreScoutProtocol(Guid protocolId)
        {
            return protocolId == ScoutMt500 || protocolId == ScoutMt600 || protocolId == ScoutMt700 ||
                   protocolId == ScoutMt700_285 || protocolId == ScoutData || protocolId == ScoutOpen ||
                   protocolId == GelixLite || protocolId == ScoutNavigator || protocolId == ScoutNavigatorLight || 
                   protocolId == ScoutBeacon || protocolId == ScoutAt100;
        }
    }
}
