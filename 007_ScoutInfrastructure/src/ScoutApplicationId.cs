using System;
using System.Collections.Generic;
using Scout.Infrastructure;

namespace Scout.Infrastructure
{
    /// <summary>
    /// Fixed ids for every client application. They are persisted and exchanged, so an existing
    /// value must not change.
    /// </summary>
    public static class ScoutApplicationId
    {
        /// <summary>
        /// идентификатор сервера приложений
        /// </summary>
        public static Guid AppServerId = new Guid( "3B207E69-E2DC-49A8-9AD8-508A1B2328CF" );

        /// <summary>
        /// идентификатор сервера хранения
        /// </summary>
        public static Guid StorageServerId = new Guid( "F907C469-D47D-414A-A7A7-8902417CE92C" );

        /// <summary>
        /// идентификатор сервера шлюза
        /// </summary>
        public static Guid GatewayServerId = new Guid( "8945242E-2922-49DD-A28C-1A2E5AD66BE3" );

        /// <summary>
        /// идентификатор сервера frontend
        /// </summary>
        public static Guid FrontendServerId = new Guid( "BD93B1B0-A07D-4E9E-8D7B-66E7AEF61AE6" );

        /// <summary>
        /// Идентификатор стриминг-сервера.
        /// </summary>
        public static Guid StreamingServerId = new Guid( "1DCCB69E-A58D-4747-B5D8-858E9FEE3746" );

        /// <summary>
        /// идентификатор olap-сервера
        /// </summary>
        public static Guid OlapServerId = new Guid( "DDD35C7E-DE6C-4A01-8A6B-E1EC3C7FD4D7" );

        /// <summary>
        /// идентификатор графической консоли olap-сервера
        /// </summary>
        public static Guid OlapConsoleId = new Guid( "08B0B261-2C29-49AC-B249-B4F8DA5F6B4A" );

        /// <summary>
        /// Идентификатор Студио.
        /// </summary>
        public static Guid StudioId = new Guid( "6812311D-C039-42CC-B867-6B6FDB21C48B" );

        /// <summary>
        /// Идентификатор Silver Студио
        /// </summary>
        public static Guid SilverstudioId = new Guid( "044FC8E4-446C-4722-93CA-E94D98B09CD1" );

        /// <summary>
        /// Идентификатор Manager.
        /// </summary>
        public static Guid ManagerId = new Guid( "D063DBC1-0E44-484D-91E7-1D0B9ABB881A" );

        /// <summary>
        /// Идентификатор Агент.
        /// </summary>
        public static Guid AgentId = new Guid( "87E70CF2-A18C-4BB6-B75B-6A8D678C4DE5" );

        /// <summary>
        /// Идентификатор Мигратор.
        /// </summary>
        public static Guid MigrationId = new Guid( "3C6A4616-5EC1-49BE-B342-1EA76B771A54" );

        /// <summary>
        /// Идентификатор Конфигуратор.
        /// </summary>
        public static Guid ConfiguratorId = new Guid( "EADC4D12-6DDA-4CD7-89BC-71179BCE52B7" );

        /// <summary>
        /// Идентификатор Эмулятор Студио.
        /// </summary>
        public static Guid StudioEmulatorId = new Guid( "1DDC3E93-5571-48E3-800D-4C020F2BC649" );

        /// <summary>
        /// Идентификатор Сервер лицензирования.
        /// </summary>
        public static Guid LicenseServerId = new Guid( "4337F312-B3FC-4A4E-A738-02F71990E0F6" );

        /// <summary>
        /// Идентификатор консоли сервера лицензирования.
        /// </summary>
        public static Guid LicenseConsoleId = new Guid( "A445EAA9-F646-48E1-808E-A7FDEEC2724B" );

        /// <summary>
        /// Идентификатор приложения "СПИК".
        /// </summary>
        public static Guid SpicId = new Guid( "96B14748-D671-4E25-9250-192D8AD9D4CF" );

        /// <summary>
        /// Идентификатор Слоя "СКАУТ Online".
        /// </summary>
        public static Guid ScoutOnline = new Guid("8B1FD704-096E-42D6-9BA5-6D98980E7CD1");

        /// <summary>
        /// Идентификатор Рейсы карьерных самосвалов - Студио"
        /// </summary>
        public static Guid DumpTruckTrips = new Guid( "29D260EA-7C8F-436B-B9F0-E3551DC93BE1" );

        /// <summary>
        /// Идентификатор Рейсы карьерных самосвалов - Менеджер"
        /// </summary>
        public static Guid DumpTruckTripsManager = new Guid("76B018E8-6C5C-4525-81C0-6223C7E5DD4E");

        /// <summary>
        /// Валидатор
        /// </summary>
        public static Guid ValidatorId = new Guid("41592BCC-4955-4EDB-908D-BAF96213F7C4");

        /// <summary>
        /// Сканер валидатора
        /// </summary>
        public static Guid ValidatorScannerId = new Guid("C1BE0EA6-8B19-46D3-96A0-3DF62EAC4FAE");

        /// <summary>
        /// Helpdesk
        /// </summary>
        public static Guid HelpDeskId = new Guid("7D442F17-01BF-4DF0-8F35-09C202EFCDE1");

        /// <summary>
        /// ТОПЛИВНЫЕ КАРТЫ
        /// </summary>
        public static Guid FuelCardsId = new Guid("6A82B941-FCAB-488B-A034-90224E77D6B3");

        /// <summary>
        /// Борьба с хищениями
        /// </summary>
        public static Guid TheftSuppressionId = new Guid("B1B444DF-473B-400A-BAF0-8A28A732D9C9");

        /// <summary>
        /// Внешнее приложение
        /// </summary>
        public static Guid ExternalId = new Guid( "FACAC5C1-F966-4ED3-ADA2-00CEA620CB78" );

        /// <summary>
        /// System application id, used for the system application type.
        /// </summary>
        public static Guid SystemApplicationId = new Guid("7F5271E5-A636-431F-AACE-FC41A0E17E5B");
        
        public static Guid BiUtility = new Guid("D51A96DD-3F21-4094-89D1-866CCEF912DF");

        /// <summary>
        /// Оперативный учет смен
        /// </summary>
        public static Guid Ocs = new Guid("5F87BBED-660D-46F5-96F5-5851D794881A"); 

        /// <summary>
        /// Идентификатор приложения "СКАУТ Подвесная техника"
        /// </summary>
        public static Guid HingedEquipment = new Guid("93E977FF-B193-4DFB-94D0-074F7E55972B");

        /// <summary>
        /// Display names keyed by application id. Ids without an entry fall back to their Guid text
        /// in GetClientApplicationName.
        /// </summary>
        private static Dictionary< Guid, string > _names;

        /// <summary>
        /// The fields are public and not readonly, so the names are keyed by whatever values they
        /// hold when this static constructor runs.
        /// </summary>
        static ScoutApplicationId()
        {
            _names = new Dictionary< Guid, string >();

            // The indexer is used rather than Add, so assigning the same id twice silently keeps
            // the later name.
            _names[ AppServerId ]           = "Сервер приложений";
            _names[ StorageServerId ]       = "Сервер хранения";
            _names[ GatewayServerId ]       = "Терминальный шлюз";
            _names[ OlapServerId ]          = "Сервер вычислений";
            _names[ FrontendServerId ]      = "Frontend сервер";
            _names[ StreamingServerId ]     = "Streaming сервер";

            _names[ OlapConsoleId ]         = "Консоль сервера вычислений";

            _names[ StudioId ]              = "СКАУТ-Студио";
            _names[ SilverstudioId ]        = "СКАУТ-СильверСтудио";
            _names[ ManagerId ]             = "СКАУТ-Менеджер";
            _names[ AgentId ]               = "СКАУТ-Агент";
            _names[ MigrationId ]           = "Мигратор треков";
            _names[ ConfiguratorId ]        = "Конфигуратор";
            _names[ StudioEmulatorId ]      = "Эмулятор Студио";
            _names[ LicenseServerId ]       = "Сервер лицензирования";
            _names[ LicenseConsoleId ]      = "Консоль сервера лицензирования";
            _names[ SpicId ]                = "СПИК";

            _names[ ExternalId ]            = "Внешнее приложение";
            _names[SystemApplicationId] = "Системное приложение";

            _names[DumpTruckTrips] = "Рейсы карьерных самосвалов. Студио";
            _names[DumpTruckTripsManager] = "Рейсы карьерных самосвалов. Менеджер";
            _names[ScoutOnline] = "СКАУТ Online";
        }

        /// <summary>
        /// Never returns null: an unknown id returns its Guid string, e.g.
        /// "3b207e69-e2dc-49a8-9ad8-508a1b2328cf", in the lowercase "D" format.
        /// </summary>
        public static string GetClientApplicationName( Guid clientApplicationId )
        {
            string name;
            return _names.TryGetValue( clientApplicationId, out name ) ? name : clientApplicationId.ToString();
        }
    }
}
