using System;
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Fuel.IxvoZo.Fuelers.V3
{
    /// <summary>
    /// Параметры алгоритма Ixvozo, извлекающего топливные события.
    /// </summary>
    internal class IxvozoV3FuelAlgorithmParams
    {
        // Минимальное время между двумя топливными событиями.
        public TimeSpan MinDurationBetweenEvents { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Интервал коррекции всплесков.
        public TimeSpan CorrectionInterval { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Интервал коррекции для компенсации ошибочных срабатываний топливных событий из-за округления пользователем показаний датчика уровня топлива.
        public TimeSpan UserVolumeCorrectionInterval { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Минимально допустимая скорость заполнения бака.
        public double MinFuelingVolumeLPerMinute { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Минимально допустимая скорость опорожнения бака.
        public double MinDefuelingVolumeLPerMinute { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Интервал для перерасчета частоты измерения.
        public TimeSpan ResamplingInterval { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Интервал коррекции для компенсации выпадения точек измерений. 
        public TimeSpan AllowingSensorCorrectionInterval { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Интервал коррекции показаний датаков в периоды стоянок.
        public TimeSpan BreakCorrectionInterval { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Объем топливного бака.
        public double TankVolumeL { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Минимальный объем заправки.
        public double MinFuelingVolumeL { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Минимальный объем слива.
        public double MinDefuelingVolumeL { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }


        // Флаг принудительной фильтрации интервалов слива за время стоянки.
        public bool FilterDefuelingAtMove { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }

        // Флаг принудительной фильтрации интервалов заправок, если заправки не подтверждаются данными о стоянках ТС.
        public bool FilterFuelingAtMove { [MethodImpl( MethodImplOptions.NoInlining )] get; [MethodImpl( MethodImplOptions.NoInlining )] set; }
    }
}
