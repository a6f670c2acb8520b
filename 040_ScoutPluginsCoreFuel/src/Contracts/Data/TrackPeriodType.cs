/*
 * Byte-sized track period kinds, numbered implicitly from Unknown = 0 to NoData = 4, each with a
 * Description display text.
 */
using System.ComponentModel;
namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    public enum TrackPeriodType : byte
    {
        [Description("Неизвестно")]
        Unknown,
        [Description("Движение")]
        Movement,
        [Description("Стоянка")]
        Parking,
        [Description("Разрыв")]
        Break,
        [Description("Нет данных")]
        NoData
    }
}
