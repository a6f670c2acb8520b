/*
 * Holds fixed Guid identifiers for eight core client modules as public static fields. The Guid
 * constructor parses hex case-insensitively, so the last value, written in upper case, parses the
 * same way as the others.
 */
using System;

namespace Scout.Plugins.Core.Client.Modules
{
    public static class CoreStudioModuleId
    {
		public static Guid OnlineDataModuleId = new Guid("abc405a7-08f1-4833-86fd-936748d422c5");
		public static Guid TrackModuleId = new Guid("02281df9-ea41-4af9-9af5-844f330025be");
		public static Guid ChartsModuleId = new Guid("d05d0669-3700-46a3-8d8a-e5773efdbbb1");
		public static Guid ReportsModuleId = new Guid("6cfb4d97-9e71-4761-a19c-d62e5d109341");
        public static Guid GeozonesModuleId = new Guid("9a9f110a-53a7-4db8-9bd1-fe9cd5c56092");
        public static Guid DriversModuleId = new Guid("81722069-9a6b-4958-bb21-dda261897986");
		public static Guid AddressSearchModuleId = new Guid("dd84cecf-017a-4ae8-b3c3-ded4ed2ff19c");
		public static Guid UnitSettingsModuleId = new Guid("EE514468-FD8E-457A-8E7C-781C7133A6C0");
	}
}
