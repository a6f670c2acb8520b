/*
 * Holds fixed Guid keys for device types and converts between those keys, older integer codes and
 * display text. ConvertFromObsolete and ConvertToObsolete map protocol codes in both directions,
 * but not one to one: several codes collapse into one type, and the reverse direction picks one
 * code for it. ConvertFromDeviceType reads a separate code numbering, using a range test plus a
 * list. The family predicates build on each other, since IsStandardDevice is MT-500 added to
 * IsMt600ProtocolFamily. Register binds thirteen keys to descriptor objects through
 * DeviceTypeDescriptionController.Instance, and the class keeps no other state.
 */
using Scout.Plugins.Core.CoreDevices;
using Scout.Plugins.Core.Devices;
using System;

namespace Scout.Plugins.Core.CoreDevices
{
    public static class ScoutDevices
    {
        /// <summary>
        /// Each key is parsed once when the class is first used. Every method here compares keys by
        /// equality and Register uses them as registration keys, so changing a string changes which
        /// stored values match.
        /// </summary>
        public static readonly Guid ScoutOpen = new Guid("30E2CB35-FD62-47A2-B549-75920B2BD4FA");
        public static readonly Guid ScoutMt500 = new Guid("D1023E42-C080-4FE8-B7EF-BC5C0F5767A7");
        public static readonly Guid ScoutMt600 = new Guid("CED02B21-5EF9-4079-B28D-873F7904A9E5");
        public static readonly Guid ScoutMt700 = new Guid("5EA09AFB-0467-4E2F-B9A5-FA59D62D8720");
        public static readonly Guid ScoutMt700_285 = new Guid("4B7CEB9E-49E7-4D64-A6F6-E22FD3571F52");
        /// <summary>
        /// Obsolete codes 69, 70 and 72 and device-type codes 69, 70 and 72 all resolve to this
        /// key, and ConvertToObsolete turns it back into 69.
        /// </summary>
        public static readonly Guid ScoutMt850_860 = new Guid("997F8609-A475-4A07-BD38-2E26517965FF");
        /// <summary>
        /// The Scout MT-850/860 under the name the manager's descriptor registration and the
        /// terminals' auto-update list give it.
        /// </summary>
        public static readonly Guid ScoutMt850Plus = ScoutMt850_860;
        public static readonly Guid ScoutMt700_Dvr = new Guid("E4461E33-D383-4C5A-A926-CDC31CE9F34B");
        public static readonly Guid ScoutBeacon = new Guid("D5408DD3-A991-4A85-AE92-58FCBB750E37");
        public static readonly Guid ScoutNavigatorLight = new Guid("007AFD31-20F5-4111-B6CD-94A1A891CF26");
        public static readonly Guid ScoutNavigator = new Guid("32D33619-8226-4CC3-8CFB-723D300785E7");
        public static readonly Guid GelixLite = new Guid("247B381A-0CA4-41ED-861F-217BE78F3EF9");
        /// <summary>
        /// The Guid string constructor accepts the braced form, so this key parses the same way as
        /// the unbraced ones.
        /// </summary>
        public static readonly Guid Egts = new Guid("{8FFEBAB2-D29C-43CA-95EF-354C0AC1D73B}");
        public static readonly Guid ScoutAt100 = new Guid("645E6C04-4990-4FA3-93B3-E16B0407371F");

        /// <summary>
        /// Device types of this client; a server that stores them must be given the same values.
        /// </summary>
        public static readonly Guid ScoutMt800 = new Guid("972CD8A0-248D-4773-9A38-8701BBF8DF4F");
        /// <summary>
        /// Like ScoutMt800, these keys appear in no converter, predicate or Register call in this
        /// class. ConvertToText therefore renders them as Guid strings, and ConvertToObsolete gives
        /// them 219.
        /// </summary>
        public static readonly Guid ScoutMt900 = new Guid("DE2783CA-A051-4840-B093-BF0226F6CF73");
        public static readonly Guid ScoutMt900_Dvr = new Guid("1CEC2023-FA78-43C7-9BA8-FD38E9D777BD");
        public static readonly Guid Navtelecom = new Guid("EAFA967C-97A1-40FC-A179-BFA1D7AA85FF");
        public static readonly Guid Teltonika = new Guid("0009240F-5A58-44EA-97FB-2807CD826736");
        public static readonly Guid Adm = new Guid("E407D2CB-9B04-409D-88D3-275A2773455A");
        public static readonly Guid ArusNavi = new Guid("560B17A6-EBB8-43E4-9C2C-5F2E567C5266");
        public static readonly Guid Galileo = new Guid("E43A2905-4698-4E39-8AE3-AA2A69416216");
        public static readonly Guid Omnicomm = new Guid("34024ADF-4652-43AC-A066-6A7FB33511BE");
        public static readonly Guid TaltetixIPS_2_0 = new Guid("C35ABA1B-BD41-4558-A014-A6D3E26C6D17");

        // резервные значения системы для типов устройств - 
        public static readonly Guid Reserve0 = new Guid("{994D5658-543E-445D-BC2B-919880211802}");
        /// <summary>
        /// Reserve0 through Reserve9 map to obsolete codes 500 through 509 and back again, and to
        /// the text "Reserve0" through "Reserve9", so they round-trip one to one in every
        /// converter.
        /// </summary>
        public static readonly Guid Reserve1 = new Guid("{AEC12722-98F4-43FC-80DE-321425BFABB4}");
        public static readonly Guid Reserve2 = new Guid("{27230B90-CE24-4935-952E-4613AA8EF4E6}");
        public static readonly Guid Reserve3 = new Guid("{4A5C9A46-2DE2-4CDA-B677-0123C681B60D}");
        public static readonly Guid Reserve4 = new Guid("{55B8F43F-9FEE-4287-8E1F-D0B5AE6A415A}");
        public static readonly Guid Reserve5 = new Guid("{DF6F793A-B2EB-491C-8B6A-9860930EE69C}");
        public static readonly Guid Reserve6 = new Guid("{0A796632-F8F4-4847-ABCF-27BCDCC737EC}");
        public static readonly Guid Reserve7 = new Guid("{5ECCF7D1-5AFE-41DC-A285-AB9A275E5268}");
        public static readonly Guid Reserve8 = new Guid("{D47CA306-ABEF-4003-8EAC-4F681170A3A5}");
        public static readonly Guid Reserve9 = new Guid("{F3AECCD1-300F-42ED-A9B1-9CE6273FA9AE}");

        /// <summary>
        /// A switch on the code. Any code not listed yields Guid.Empty instead of throwing.
        /// Example: 2 gives ScoutMt500, and ConvertToObsolete turns that into 17, so codes 1 and 2
        /// do not survive a round trip.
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
                case 45:
                    return ScoutMt700_Dvr;
                case 40:
                    return ScoutBeacon;
                case 46:
                    return ScoutAt100;
                case 219:
                    return ScoutOpen;
                case 245:
                    return ScoutMt700;
                case 246:
                    return ScoutMt700_285;
                case 69:
                case 70:
                case 72:
                    return ScoutMt850_860;
                case 234:
                    return ScoutNavigatorLight;
                case 230:
                    return ScoutNavigator;
                case 301:
                    return GelixLite;
                // Code 243 resolves to Egts, but ConvertToObsolete has no Egts branch, so Egts
                // converts back to 219 and then to ScoutOpen.
                case 243:
                    return Egts; 
                // резервные значения системы
                case 500:
                    return Reserve0;
                case 501:
                    return Reserve1;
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
                default:
                    return Guid.Empty;
            }
        }

        /// <summary>
        /// Equality checks in sequence, where the first match wins. Each collapsed group converts
        /// back to one code: MT-500 gives 17 and MT-850/860 gives 69.
        /// </summary>
        public static int ConvertToObsolete(Guid deviceType)
        {
            if (deviceType == ScoutOpen)
            {
                return 219;
            }
            if (deviceType == ScoutMt600)
            {
                return 14;
            }
            if (deviceType == ScoutMt700)
            {
                return 245;
            }
            if (deviceType == ScoutMt700_285)
            {
                return 246;
            }
            if (deviceType == ScoutMt850_860)
            {
                return 69;
            }
            if (deviceType == ScoutMt700_Dvr)
            {
                return 45;
            }
            if (deviceType == ScoutMt500)
            {
                return 17;
            }
            if (deviceType == ScoutNavigatorLight)
            {
                return 234;
            }
            if (deviceType == ScoutNavigator)
            {
                return 230;
            }
            if (deviceType == GelixLite)
            {
                return 301;
            }
            if (deviceType == ScoutBeacon)
            {
                return 40;
            }
            if (deviceType == ScoutAt100)
            {
                return 46;
            }
            // резервные значения системы
            if (deviceType == Reserve0)
            {
                return 500;
            }
            if (deviceType == Reserve1)
            {
                return 501;
            }
            if (deviceType == Reserve2)
            {
                return 502;
            }
            if (deviceType == Reserve3)
            {
                return 503;
            }
            if (deviceType == Reserve4)
            {
                return 504;
            }
            if (deviceType == Reserve5)
            {
                return 505;
            }
            if (deviceType == Reserve6)
            {
                return 506;
            }
            if (deviceType == Reserve7)
            {
                return 507;
            }
            if (deviceType == Reserve8)
            {
                return 508;
            }
            if (deviceType == Reserve9)
            {
                return 509;
            }

            // Every unmatched key, including Egts and the keys declared from ScoutMt800 onward,
            // returns 219, the same value as ScoutOpen. A result of 219 therefore does not tell
            // which key was passed in.
            return 219;
        }

        /// <summary>
        /// Uses a different numbering from ConvertFromObsolete, and no input yields Guid.Empty.
        /// Examples: 5 (or 0, or any negative) gives ScoutMt600 through the range test, 25 gives
        /// ScoutMt700_285, and 26, which is not listed, falls to the default ScoutMt700.
        /// </summary>
        public static Guid ConvertFromDeviceType(int deviceTypeCode)
        {
            // This range test runs before the switch, so codes 21 and below never reach the case
            // labels.
            if (deviceTypeCode <= 21)
            {
                return ScoutMt600;
            }

            switch (deviceTypeCode)
            {
                case 25:
                    return ScoutMt700_285;
                case 22:
                case 23:
                case 24:
                case 27:
                case 33:
                    return ScoutMt700;
                case 45:
                    return ScoutMt700_Dvr;
                case 46:
                    return ScoutAt100;
                case 69:
                case 70:
                case 72:
                    return ScoutMt850_860;
                default:
                    return ScoutMt700;
            }
        }

        /// <summary>
        /// Returns a fixed label for each known key. The label formats differ between keys, for
        /// example "MT700_285" against "MT-700 DVR", so do not parse them back into keys. Egts has
        /// a label here even though ConvertToObsolete has no branch for it.
        /// </summary>
        public static string ConvertToText(Guid deviceType)
        {
            if (deviceType == ScoutOpen)
            {
                return "Open";
            }
            if (deviceType == ScoutMt600)
            {
                return "MT600";
            }
            if (deviceType == ScoutMt700)
            {
                return "MT700";
            }
            if (deviceType == ScoutMt700_285)
            {
                return "MT700_285";
            }
            if (deviceType == ScoutMt700_Dvr)
            {
                return "MT-700 DVR";
            }
            if (deviceType == ScoutMt850_860)
            {
                return "MT850_860";
            }
            if (deviceType == ScoutMt500)
            {
                return "MT500";
            }
            if (deviceType == ScoutNavigatorLight)
            {
                return "NavigatorLight";
            }
            if (deviceType == ScoutNavigator)
            {
                return "Navigator";
            }
            if (deviceType == GelixLite)
            {
                return "GelixLite";
            }
            if (deviceType == ScoutBeacon)
            {
                return "ScoutBeacon";
            }
            if (deviceType == Egts)
            {
                return "Egts";
            }
            if (deviceType == ScoutAt100)
            {
                return "ScoutAt100";
            }
            // резервные значения системы
            if (deviceType == Reserve0)
            {
                return "Reserve0";
            }
            if (deviceType == Reserve1)
            {
                return "Reserve1";
            }
            if (deviceType == Reserve2)
            {
                return "Reserve2";
            }
            if (deviceType == Reserve3)
            {
                return "Reserve3";
            }
            if (deviceType == Reserve4)
            {
                return "Reserve4";
            }
            if (deviceType == Reserve5)
            {
                return "Reserve5";
            }
            if (deviceType == Reserve6)
            {
                return "Reserve6";
            }
            if (deviceType == Reserve7)
            {
                return "Reserve7";
            }
            if (deviceType == Reserve8)
            {
                return "Reserve8";
            }
            if (deviceType == Reserve9)
            {
                return "Reserve9";
            }
            // Any other key comes back as its standard Guid string: 32 hex digits with hyphens and
            // no braces.
            return deviceType.ToString();
        }

        /// <summary>
        /// Является ли типом устройства в списке поддерживаемых протоколом "MT600"
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static bool IsMt600ProtocolFamily(Guid deviceType)
        {
            // True for nine keys. MT-500, ScoutOpen, GelixLite, Egts and the keys with no
            // conversions all return false.
            return deviceType == ScoutMt600
                || deviceType == ScoutNavigator
                || deviceType == ScoutNavigatorLight
                || deviceType == ScoutMt700
                || deviceType == ScoutMt700_285
                || deviceType == ScoutMt700_Dvr
                || deviceType == ScoutBeacon
                || deviceType == ScoutAt100
                || deviceType == ScoutMt850_860
                ;
        }

        /// <summary>
        /// Доступна ли настройка устройства
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static bool IsMt600ConfiguratorAvailable(Guid deviceType)
        {
            // True for seven keys: the nine in IsMt600ProtocolFamily minus ScoutNavigator and
            // ScoutNavigatorLight.
            return deviceType == ScoutMt600
                || deviceType == ScoutMt700
                || deviceType == ScoutMt700_285
                || deviceType == ScoutMt700_Dvr
                || deviceType == ScoutBeacon
                || deviceType == ScoutAt100
                || deviceType == ScoutMt850_860
            ;
        }

        public static bool IsStandardDevice(Guid deviceType)
        {
            // True for ten keys: MT-500 plus the nine in IsMt600ProtocolFamily.
            return deviceType == ScoutMt500 || IsMt600ProtocolFamily(deviceType);
        }

        public static Guid[] GetStandardDevices()
        {
            // Builds a new nine-element array on every call, so a caller can change the array it
            // receives without affecting other callers.
            return new[] { ScoutMt500, ScoutMt600, ScoutMt700, ScoutMt700_285, ScoutMt700_Dvr,
                        ScoutNavigator, ScoutNavigatorLight, ScoutBeacon,ScoutMt850_860};
        }

        public static bool IsScoutDevice(Guid deviceType)
        {
            // True for ten keys. ScoutAt100, GelixLite, Egts and the keys with no conversions
            // return false.
            return deviceType == ScoutOpen
                || deviceType == ScoutMt500
                || deviceType == ScoutMt600
                || deviceType == ScoutMt700
                || deviceType == ScoutMt700_285
                || deviceType == ScoutMt850_860
                || deviceType == ScoutMt700_Dvr
                || deviceType == ScoutNavigatorLight
                || deviceType == ScoutNavigator
                || deviceType == ScoutBeacon;
        }

        /// <summary>
        /// Регистрация. 
        /// </summary>
        public static void Register()
        {
            // Each line reads Instance again and uses ?. to skip the call when it is null. If no
            // controller exists, nothing is registered and no exception is thrown. Only these
            // thirteen keys get a descriptor, so the reserve keys and the group declared from
            // ScoutMt800 onward get none. Calling Register a second time calls RegisterDescriptor
            // again for each key, and what that does is up to the controller.
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt500, new ScoutMt500DeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt600, new ScoutMt600DeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt700, new ScoutMt700DeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt700_285, new ScoutMt700_285DeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutNavigator, new ScoutNavigatorDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutNavigatorLight, new ScoutNavigatorLightDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt700_Dvr, new ScoutMt700_DvrDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutOpen, new ScoutOpenDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(GelixLite, new GelixLiteDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutBeacon, new ScoutBeaconDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(Egts, new EgtsDeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutAt100, new ScoutAt100DeviceTypeDescriptor());
            DeviceTypeDescriptionController.Instance?.RegisterDescriptor(ScoutMt850_860, new ScoutMt850_860DeviceTypeDescriptor());
        }
    }
}
