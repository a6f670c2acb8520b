/*
 * Holds fixed Guid identifiers for the core statistics, one static read-only field for each kind
 * of statistic. Code that requests or matches a statistic compares against these values, so they
 * serve as stable keys. Each value is set once, when the class is initialized, and never changes
 * afterwards.
 */
using System;
using Scout.Plugins.Core.Statistics;

namespace Scout.Plugins.Core.CoreStatistics
{
    public static class CoreStatisticsId
    {
        /// <summary>
        /// Each Guid is parsed from its literal text. Editing a literal changes the key under which
        /// that statistic is known, so stored data or peers that hold the old value no longer match
        /// it.
        /// </summary>
        public static readonly Guid NavigationValidation        = new Guid("432A86CB-9FE8-4111-829B-8CCF8809495B");
        public static readonly Guid NavigationFiltration        = new Guid("6C647845-8A5C-4449-9BB8-F5F42ED8D3C6");

        /// <summary>
        /// The blank lines only group related ids and do not affect the values.
        /// TrackPeriodsFiltered is a distinct key of its own and is not derived from TrackPeriods.
        /// </summary>
        public static readonly Guid Sensors                     = new Guid("2D73E1A4-8A57-44C1-86C2-E0CBBE113768");
        public static readonly Guid TrackPeriods                = new Guid("2875D2F3-E8DC-478E-8C3A-B7EF79208B63");
        public static readonly Guid TrackPeriodsFiltered        = new Guid("54D1FFC9-83BC-44D4-9375-CC407679C70F");

        public static readonly Guid MotorModes                  = new Guid("B55AC831-FA81-4069-89DE-288661D85284");

        public static readonly Guid TrackPeriodsMileage         = new Guid("A729843A-11C3-4A52-B561-D6D28DE042CE");
        public static readonly Guid FuelConsumptionEstimate     = new Guid("6D78AB66-6A79-4F7D-BB15-2FDEBAEF87D1");

        public static readonly Guid FuelingDefueling            = new Guid("B9D2F64F-045C-4E0E-81BF-678413EDD2A4");
        public static readonly Guid FuelFlow                    = new Guid("44763F23-B43A-4EC5-AF40-3D9A3EB28F09");

        public static readonly Guid Accidents                   = new Guid("F8AB8C8C-15B1-429E-A532-3DF5D92C7055");
        public static readonly Guid MotorPeriodsMileage         = new Guid("5540D77B-E288-4DAF-B264-AE30CBD2F092");

        public static readonly Guid GeozoneVisits               = new Guid("528903A8-A356-4145-A1DF-A9AD5F5569BB");

        public static readonly Guid PaymentRoad                 = new Guid("6B2CDB21-42F0-4013-8F8F-EB1CC06ACF4E");
        public static readonly Guid FuelingDefuelingSummary     = new Guid("B824D4AE-CF37-4242-ADB1-8512884D7227");

        /// <summary>
        /// Long or odd names such as Quickeport are used as they stand. Only the Guid value acts as
        /// the key.
        /// </summary>
        public static readonly Guid MovementAndParkingsWithFuelingAndDefueling = new Guid("BD202098-0C1C-4814-9E2E-95AFC6159DD9");

        public static readonly Guid SafeDriving                 = new Guid("26CEBFA6-00EA-47E7-AA95-A9711650609C");

        public static readonly Guid Quickeport                  = new Guid("9EB77946-60E5-412D-A5C6-6E40C0941034");

        public static readonly Guid DeviceMessagesCount         = new Guid("1C2C1046-FA11-4320-B8B8-62D42A9564FE");
        public static readonly Guid SensorReportStatistic       = new Guid("7A6E588F-6791-4254-BDF6-E58A84A60A19");

        /// <summary>
        /// The custom reports' statistics, ids of this client; a server that computes them must be
        /// given the same values.
        /// </summary>
        public static readonly Guid MovementAndParkings         = new Guid("3BCEAE47-7933-4461-820F-BF30525BD93B");
        /// <summary>
        /// The rule in the summary above also applies to this summary id: a server computing this
        /// statistic must be given this exact value.
        /// </summary>
        public static readonly Guid MovementAndParkingsSummary  = new Guid("5576CA95-FB0A-4367-8392-667FB7C3DC12");
    }
}
