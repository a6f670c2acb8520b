/*
 * Byte-sized fuel event kind, with None as 0.
 */
namespace Scout.Plugins.Core.CoreReports.Rfd
{
    public enum RfdStatisticsFuelEventType : byte
    {
        None   = 0,
        /// <summary>
        /// Fueling takes 1 implicitly, and Defueling follows as 2.
        /// </summary>
        Fueling, // Заправка
        Defueling // Слив
    }
}
