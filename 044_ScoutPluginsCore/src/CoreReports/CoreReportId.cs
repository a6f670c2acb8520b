/*
 * Holds fixed Guid identifiers for the built-in report types and answers two membership questions
 * about an id: is it one of fifteen supported core reports, and is it one of seven free ones. The
 * free set is wholly contained in the supported set, so any id that IsCoreFreeReport accepts is
 * also accepted by IsCoreSupportedReport.
 */
using System;
using System.Collections.Generic;

namespace Scout.Plugins.Core.CoreReports
{
    public static class CoreReportId
    {
        public static readonly Guid MovementAndParkings = new Guid("45A532EC-DFF2-44F0-98E8-C8780604B894");

        public static readonly Guid MovementAndParkingsSummary = new Guid("025CC8AE-B177-4B0A-82F0-5DCF68185D25");

        public static readonly Guid FuelingAndDefueling = new Guid("22111AB1-FDFE-4D91-9A36-5F3704EA30DD");

        public static readonly Guid FuelFlow = new Guid("F4C9CAC9-FF3E-40D9-940A-E4065B689CB6");

        public static readonly Guid StatisticsBundle = new Guid("DF541DD4-7689-478A-995E-C0B7977E187B");

        public static readonly Guid GeozoneVisits = new Guid("30429ECF-D4C4-4D51-9147-AABFE7EF70E1");

        public static readonly Guid DeviceMessages = new Guid("8A255DBA-78FE-4C0A-AE29-46ACD6E5C022");

        public static readonly Guid AutoparkUsage = new Guid("A055C3A2-3465-4711-BBC8-D83CAA93C096");

        public static readonly Guid AutoparkSummary = new Guid("1FCC3E2F-6154-4C39-93AD-C65341011264");

        public static readonly Guid PaymentRoad = new Guid("DF9764E0-2987-43DB-8474-DA1EED7892D6");

        public static readonly Guid FuelingAndDefuelingSummary = new Guid("3EAE842F-8591-4CB1-9C05-5233C0379DD5");

        public static readonly Guid MovementAndParkingsWithFuelingsAndDefuelings = new Guid("F2CD22BD-08EC-4687-B9F7-DA97D17787F5");

        public static readonly Guid SafeDrivingProfiles = new Guid("D311D953-1924-4D8C-83F7-156830F6C790");
        
        public static readonly Guid SafeDrivingDefiances = new Guid("61B52982-7651-4AF2-9164-807473C3E398");

        public static readonly Guid SensorReport = new Guid("FC8EC966-3779-47D7-B579-9514541B0566");

        /// <summary>
        /// The report built from a custom template; an id of this client, which a server that
        /// builds it must be given.
        /// </summary>
        public static readonly Guid CustomReport = new Guid("1FF492CA-8EBF-4D4A-B313-0E72E73F06E7");

        /// <summary>
        /// Static readonly initializers run in textual order, so these sets must stay below the
        /// Guid fields; placed above them, every entry would be read before its Guid is assigned.
        /// CustomReport is not listed, so IsCoreSupportedReport returns false for it.
        /// </summary>
        private static readonly HashSet<Guid> CoreReportTypeIds = new HashSet<Guid>(new[]
        {
            MovementAndParkings, MovementAndParkingsSummary,
            FuelingAndDefueling, FuelFlow, StatisticsBundle,
            GeozoneVisits, DeviceMessages, AutoparkUsage,
            AutoparkSummary, PaymentRoad, FuelingAndDefuelingSummary, MovementAndParkingsWithFuelingsAndDefuelings, 
            SafeDrivingDefiances, SafeDrivingProfiles, SensorReport
        });
    
        /// <summary>
        /// Every id here is also in CoreReportTypeIds; the autopark, payment road, fuel summary,
        /// combined movement and fuel, safe driving and sensor ids are supported but not free.
        /// </summary>
        private static readonly HashSet<Guid> CoreBaseReportTypeIds = new HashSet<Guid>(new[]
        {
            MovementAndParkings, MovementAndParkingsSummary,
            FuelingAndDefueling, FuelFlow, StatisticsBundle,
            GeozoneVisits, DeviceMessages
        });

        /// <summary>
        /// A hash lookup; an id that is not listed yields false rather than throwing.
        /// </summary>
        public static bool IsCoreSupportedReport(Guid reportTypeId)
        {
            return CoreReportTypeIds.Contains(reportTypeId);
        }

        /// <summary>
        /// True only for the seven ids in CoreBaseReportTypeIds.
        /// </summary>
        public static bool IsCoreFreeReport(Guid reportTypeId)
        {
            return CoreBaseReportTypeIds.Contains(reportTypeId);
        }
    }
}
