/*
 * Two constant column names, each string identical to its own constant's name.
 */
namespace Scout.Explorer.Modules.OnlineData.ColumnsEditor.Gps {
    internal static class CustomOnlineDataColumnNames {
        public const string HingedEquipment = "HingedEquipment";
        public const string Driver = "Driver";
    }
}
