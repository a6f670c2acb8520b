using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.Fuelers.V3
{
    /// <summary>
    /// Фуел-событие до преобразования в FuelEventEx.
    /// </summary>
    [DebuggerDisplay( "Событие: {GetEventTypeName()}\t\t ({GetEventVolume()})\t {GetEventPeriod()}" )]
    internal class IxvozoV3FuelEvent
    {
        // Период топливного события.
        public DateTimeRange Period { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Время возникновения топливного события.
        public DateTime Timestamp { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Тип топливного события.
        public FuelEventType EventType { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Объем топлива в начале топливного события.
        public double BeginFuelVolumeL { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Объем топлива в конце топливного события.
        public double EndFuelVolumeL { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Получить имя (в строковом представлении) типа топливного события.
        [MethodImpl( MethodImplOptions.NoInlining )]
        public string GetEventTypeName()
        {
            // Any value other than Fueling and Defueling is shown as unknown, for the debugger
            // display.
            if( EventType == FuelEventType.Fueling )
                return "Заправка";
            else if( EventType == FuelEventType.Defueling )
                return "Слив";
            else
                return "Неизвестно";
        }

        // Получить объем (в строковом представлении) топливного события.
        [MethodImpl( MethodImplOptions.NoInlining )]
        public string GetEventVolume()
        {
            // The sign shows the direction: positive for a refuel, negative for a drain. The
            // invariant culture always gives a dot as the separator, for example -12.500.
            return ( EndFuelVolumeL - BeginFuelVolumeL ).ToString( "0.000", CultureInfo.InvariantCulture );
        }

        // Получить период топливного события
        [MethodImpl( MethodImplOptions.NoInlining )]
        public DateTimeRange GetEventPeriod()
        {
            // Returns the stored period as is; no range is built from Timestamp.
            return Period;
        }

    }
}
