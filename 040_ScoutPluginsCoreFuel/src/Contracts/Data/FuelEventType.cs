/*
 * Byte-sized fuel event kind; members take implicit values 0, 1 and 2 and each carry a Description
 * display text.
 */
using System.ComponentModel;
namespace Scout.Plugins.Core.Fuel.Contracts.Data
{
    public enum FuelEventType : byte
    {
        [Description("Неизвестно")]
        Unknown,
        [Description("Заправка")]
        Fueling,
        [Description("Слив")]
        Defueling
    }
}
