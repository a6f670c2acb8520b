using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.Fuelers.V3
{
    /// <summary>
    /// Алгоритм для извлечения топливных событий с помощью алгоритма Ixvozo.
    /// </summary>
    internal class IxvozoV3FuelAlgorithm
    {
        /// <summary>
        /// Найти топливные события импульсным методом.
        /// </summary>
        /// <param name="fuelPoints">Список точек прошедших коррекцию.</param>
        /// <param name="minDurationBetweenEvents">Минимальное время между топливными событиями.</param>
        /// <param name="minFuelingVolumeLPerMinute">Минимальный объем заправки за минуту.</param>
        /// <param name="minDefuelingVolumeLPerMinute">Минимальный объем слива за минуту.</param>
        /// <returns>Список найденных топливных событий.</returns>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public static List<IxvozoV3FuelEventCandidate> FindEvents( IReadOnlyList<FuelPoint> fuelPoints, TimeSpan correctionInterval, TimeSpan minDurationBetweenEvents, double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute )
        {
            if( fuelPoints == null || fuelPoints.Count == 0 )
                // Если данных для обработки нет, - возвращаем пустой список
                return new List<IxvozoV3FuelEventCandidate>();

            // С помощью импульсного метода извлекаем топливные события.
            var eventsByPulseMethod = FindCandidates( fuelPoints, minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute );

            // Ограничиваем найденные события с учетом интервала коррекции.
            var filteredEvents = FilterCandidates( eventsByPulseMethod, fuelPoints, correctionInterval, minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute );

            // Расширяем список событий длительными заправками.
            var extendedEvents = ExtendCandidatesByLongFueling( fuelPoints, filteredEvents, minDurationBetweenEvents, minFuelingVolumeLPerMinute );

            // Возвращаем найденные топливные события.
            return extendedEvents;
        }

        // Импульсный метод извлечения топливных событий из данных о топливе.
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static List<IxvozoV3FuelEventCandidate> FindCandidates( IReadOnlyList<FuelPoint> fuelData, double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute )
        {
            // Список топливных событий.
            var events = new List<IxvozoV3FuelEventCandidate>();

            if( fuelData == null || fuelData.Count == 0 )
                // Если последовательность данных о топливе пуста, то возвращем пустой список с топливными событиями
                return events;

            IxvozoV3FuelEventCandidate eventCandidate = null;

            // Each step compares the pair [index-1; index], so a single point yields no interval
            // and no candidate.
            for( int index = 1; index < fuelData.Count; index++ )
            {
                // Проверяем существует ли событие в указанном интервале данных о топливе.
                var eventType = CheckFuelInterval( fuelData[index - 1], fuelData[index], minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute );

                // A run ends at the first interval with no event; a candidate therefore covers
                // only consecutive intervals of one type.
                if( eventType == null && eventCandidate == null )
                {
                    // На интервале [index-1; index] нет события.
                    // Переходим к следующему интервалу.
                    continue;
                }

                if( eventType == null )
                {
                    // На интервале [index-1; index] нет события.
                    // Увеличиваем конец события-кандидата == определяем конец кандидата.
                    eventCandidate.OriginalEndIndex = index - 1;
                    // Dropping the reference closes the candidate; it already sits in the list, so
                    // later intervals cannot extend it.
                    eventCandidate = null;
                    continue;
                }

                // На интервале [index - 1; index] есть событие.
                if( eventCandidate == null )
                {
                    // Потенциального события-кандидата у нас нет.
                    // Создаем потенциальное событие-кандидат, добавляем его в список событий.
                    eventCandidate = new IxvozoV3FuelEventCandidate
                                                {
                                                    EventType = eventType.Value,
                                                    OriginalBeginIndex = index - 1,
                                                    OriginalEndIndex = index,
                                                };
                    // The candidate is added as soon as it is created and then changed in place,
                    // so a run still open when the loop ends keeps the last index it reached.
                    events.Add( eventCandidate );
                } else
                {
                    // Есть потенциальное событие-кандидат
                    if( eventCandidate.EventType != eventType.Value )
                    {
                        // Если тип события отличается то текущая интервал [index - 1; index] не принадлежит потенциальному событию-кандидату,
                        // создаем - новое событие-кандидат, добавляем в список событий.
                        // Конец потенциального события-кандидата равен index - 1.
                        eventCandidate.OriginalEndIndex = index - 1;

                        // Создаем потенциальное событие-кандидат, добавляем его в список событий.
                        eventCandidate = new IxvozoV3FuelEventCandidate
                                                    {
                                                        EventType = eventType.Value,
                                                        OriginalBeginIndex = index - 1,
                                                        OriginalEndIndex = index,
                                                    };
                        // Adjacent candidates of opposite type share a point: the old one ends at
                        // index-1 and the new one begins there.
                        events.Add( eventCandidate );
                    } else
                        // Иначе текущий интервал [index - 1; index] принадлежит потенциальному событию-кандидату.
                        // Смещаем конец потенциального события так, чтобы выполнялось условие предыдущей точки меньше текущей.
                        eventCandidate.OriginalEndIndex = index;
                }
            }

            // Candidates come out in index order and never overlap, except for that shared
            // boundary point.
            return events;
        }


        /// <summary>
        /// Ограничить список событий точками, временным интервалом и объемами.
        /// </summary>
        /// <returns>Обработанный список событий.</returns>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static List<IxvozoV3FuelEventCandidate> FilterCandidates( List<IxvozoV3FuelEventCandidate> candidates, IReadOnlyList<FuelPoint> points, TimeSpan correctionInterval, double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute )
        {
            if( candidates == null )
                return null;

            if( points == null || points.Count == 0 )
                return candidates;

            // Список с ограниченными событиями.
            var filteredCandidates = new List<IxvozoV3FuelEventCandidate>( candidates.Count );

            // Используем половину интервала коррекции для того, чтобы проверять предыдущую и последующую точки с потенциальным событием.
            var intervalOffset = correctionInterval.TotalSeconds / 2;

            // With a zero, negative or out-of-range correction interval the offset becomes zero,
            // so only points with the same timestamp as the candidate end are checked.
            if( !IxvozoLimitHelper.IsValidTimeSpanValue( intervalOffset, 0, TimeSpan.MaxValue.TotalSeconds ) )
                intervalOffset = 0;

            // Смещение, в момент времени определяющее интервал проверки последующих и предыдущих точек.
            var intervalOffsetTimeSpan = TimeSpan.FromSeconds( intervalOffset );

            foreach( var candidate in candidates )
            {
                // Candidate indexes must be valid positions in points; they are not range-checked
                // here.
                var beginPointInCandidate = points[candidate.OriginalBeginIndex];
                var endPointInCandidate = points[candidate.OriginalEndIndex];

                // Время предыдущего подтвержденого события.
                DateTime? previousVerifiedFuelEventTimeOffset = filteredCandidates.Count > 0 ? points[filteredCandidates[filteredCandidates.Count - 1].OriginalEndIndex].Timestamp + intervalOffsetTimeSpan : ( DateTime? )null;

                // Количество совпадений в предшествующих последующих точках относительно потенциального события.
                int correctedPointsCount = 0;
                // Количество несовпадений в предшествующих последующих точках относительно потенциального события.
                int invalidPointsCount = 0;

                // Сначала посчитаем совпадения и расхождения между предшествующими точками и концом потенциального события.
                for( int i = candidate.OriginalBeginIndex - 1; i >= 0; i-- )
                {
                    // Если время в точке находится за смещением, закончим проверку.
                    if( endPointInCandidate.Timestamp - points[i].Timestamp > intervalOffsetTimeSpan )
                        break;

                    // Если смещение до предыдцещего события оказывается больше, чем время в этой точке, закончим проверку.
                    if( previousVerifiedFuelEventTimeOffset.HasValue && points[i].Timestamp <= previousVerifiedFuelEventTimeOffset.Value )
                        break;

                    // Проверяем, есть тот же тип события в точке.
                    var eventType = CheckFuelInterval( points[i], endPointInCandidate, minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute );
                    // One earlier point within the offset that does not show the same event type
                    // rejects the candidate.
                    if( eventType == null || eventType.Value != candidate.EventType )
                        // Нет такого же события, пометим как ошибку.
                        invalidPointsCount++;
                    else
                        // Такое событие есть, пометим как верное.
                        correctedPointsCount++;
                }

                // Если среди предшествующих точек нет расхождений, проверим последующие точки.
                if( invalidPointsCount <= 0 )
                {
                    // The counters are reset, so earlier points only act as a veto and only later
                    // points count towards acceptance.
                    correctedPointsCount = 0;
                    invalidPointsCount = 0;
                    // A candidate that ends on the last point has no later points, so
                    // correctedPointsCount stays zero and it is always rejected.
                    for( int i = candidate.OriginalEndIndex + 1; i < points.Count; i++ )
                    {
                        // Если время в точке находится за смещением, закончим проверку.
                        if( points[i].Timestamp - endPointInCandidate.Timestamp > intervalOffsetTimeSpan )
                            break;

                        // Проверяем, есть тот же тип события в точке.
                        var eventType = CheckFuelInterval( beginPointInCandidate, points[i], minFuelingVolumeLPerMinute, minDefuelingVolumeLPerMinute );
                        if( eventType == null || eventType.Value != candidate.EventType )
                            // Нет такого же события, пометим как ошибку.
                            invalidPointsCount++;
                        else
                            // Такое событие есть, пометим как верное.
                            correctedPointsCount++;
                    }

                    // Последующие точки подтверждают событие без расхождений, событие принимается
                    if( invalidPointsCount <= 0 && correctedPointsCount != 0 )
                        filteredCandidates.Add( candidate );                    
                }
            }

            // Earlier points are scanned only back to half an interval after the last accepted
            // event, so an accepted event's later points are not counted against the next one.
            return filteredCandidates;
        }

        /// <summary>
        /// Проверить, есть ли событие разгона/заправки/слива на указанном интервале.
        /// </summary>
        /// <returns>Тип события которое обнаружено на данном интервале.</returns>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static FuelEventType? CheckFuelInterval( FuelPoint beginPoint, FuelPoint endPoint, double minFuelingVolumeLPerMinute, double minDefuelingVolumeLPerMinute )
        {
            // Разница между концом и началом - отвечает за объем заправленного топлива.
            var deltaVolume = endPoint.VolumeL - beginPoint.VolumeL;

            // Equal volumes mean no event whatever the time gap, which also covers a zero time
            // gap.
            if( Math.Abs( deltaVolume - 0 ) < double.Epsilon )
                // События не обнаружено
                return null;

            // Разница между концом и началом - отвечает за время.
            var deltaTimeInMinutes = ( endPoint.Timestamp - beginPoint.Timestamp ).TotalMinutes;

            // The threshold scales with elapsed time: with 2 L/min over 5 minutes a rise must
            // exceed 10 L. With a zero or negative time gap any change counts.
            if( deltaVolume > 0 )
            {
                // В любом случае разница в объеме заправки должна быть больше чем граница.
                var fuelingLimitVolume = deltaTimeInMinutes * minFuelingVolumeLPerMinute;
                // deltaVolume is positive in this branch, so Math.Abs has no effect here.
                if( Math.Abs( deltaVolume ) > fuelingLimitVolume )
                    return FuelEventType.Fueling;

            } else if( deltaVolume < 0 )
            {
                // В любом случае разница в объеме слива должна быть больше чем граница.
                var defuelingLimitVolume = deltaTimeInMinutes * minDefuelingVolumeLPerMinute;
                if( Math.Abs( deltaVolume ) > defuelingLimitVolume )
                    return FuelEventType.Defueling;
            }

            // Нет события
            return null;
        }

        /// <summary>
        /// Расширить список событий вследствии длительных заправок. 
        /// </summary>
        /// <returns>Обработанный список событий.</returns>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static List<IxvozoV3FuelEventCandidate> ExtendCandidatesByLongFueling( IReadOnlyList<FuelPoint> fuelPoints, List<IxvozoV3FuelEventCandidate> candidates, TimeSpan minDurationBetweenEvents, double minFuelingVolumeL )
        {
            // A null list stays null; empty points return the input unchanged.
            if( candidates == null )
                return null;

            if( fuelPoints == null || fuelPoints.Count == 0 )
                return candidates;

            // Новый список событий
            var newCandidates = new List<IxvozoV3FuelEventCandidate>( candidates.Count );

            // Starting at -1 also scans the stretch before the first candidate; the last pass
            // scans from the last candidate to the end of the data.
            for( int candidateIndex = -1; candidateIndex < candidates.Count; candidateIndex++ )
            {
                // Each existing candidate is copied first, so merged long refuels are inserted
                // right after the candidate that precedes their gap.
                var leftCandidate = ( candidateIndex >= 0 && candidateIndex < candidates.Count ) ? candidates[candidateIndex] : null;
                var rightCandidate = ( candidateIndex < candidates.Count - 1 ) ? candidates[candidateIndex + 1] : null;

                if( leftCandidate != null )
                    newCandidates.Add( leftCandidate );

                // Индекс малой порции
                var minBeginIndex = ( leftCandidate != null ) ? leftCandidate.OriginalEndIndex : 0;

                // Индекс последней малой порции
                var maxEndIndex = ( rightCandidate != null ) ? rightCandidate.OriginalBeginIndex : fuelPoints.Count - 1;

                // Потенциальное начало заправки - первая "выпирающая" точка
                int? candidateBeginIndex = null;
                FuelPoint? candidateBeginPoint = null;

                // Потенциальный конец заправки - последняя заправляемая точка
                int? candidateEndIndex = null;
                FuelPoint? candidateEndPoint = null;

                // Потенциальное начало "выпирающих" малых заправок
                int? smallFuelingBeginIndex = null;
                FuelPoint? smallFuelingBeginPoint = null;

                // Минимальный и максимальный объем в пределах заправки
                double? minBeginVolumeL = null;
                double? maxEndVolumeL = null;

                // The scan covers the boundary points of the neighbouring candidates too, since
                // both ends of the gap are inclusive.
                for( int currentIndex = minBeginIndex; currentIndex <= maxEndIndex && currentIndex < fuelPoints.Count; currentIndex++ )
                {
                    var currentPoint = fuelPoints[currentIndex];

                    // Пока не нашли разгон
                    if( !candidateBeginIndex.HasValue )
                    {
                        // Если потенциальное начало "выпирающих" малых заправок есть
                        if( smallFuelingBeginPoint.HasValue )
                        {
                            // Если в текущей точке есть разгон
                            var isFuelingInPoint = ( currentPoint.VolumeL - smallFuelingBeginPoint.Value.VolumeL ) >= minFuelingVolumeL;
                            // A rise of at least minFuelingVolumeL over the lowest point seen
                            // starts a long-refuel candidate that begins at that low point.
                            if( isFuelingInPoint )
                            {
                                // Запоминаем первую точку с разгоном
                                candidateBeginPoint = currentPoint;
                                candidateBeginIndex = smallFuelingBeginIndex;

                                candidateEndIndex = currentIndex;
                                candidateEndPoint = currentPoint;

                                minBeginVolumeL = smallFuelingBeginPoint.Value.VolumeL;
                                maxEndVolumeL = currentPoint.VolumeL;

                                // Points that rise but stay below the threshold keep the old low
                                // point, so several small rises can add up to a refuel.
                                continue;
                            }
                            else
                            {
                                // Если на данный момент нет или идет "нулевая заправка"
                                if( currentPoint.VolumeL - smallFuelingBeginPoint.Value.VolumeL < double.Epsilon )
                                {
                                    // Фиксируем потенциальное начало "выпирающих" малых "нулевых" заправок
                                    smallFuelingBeginIndex = currentIndex;
                                    smallFuelingBeginPoint = currentPoint;

                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // Фиксируем потенциальное начало "выпирающих" малых заправок
                            smallFuelingBeginPoint = currentPoint;
                            smallFuelingBeginIndex = currentIndex;

                            continue;
                        }
                    } 
                    else
                    {
                        // Если текущее объем больше объема на конце предыдущей заправки
                        if( currentPoint.VolumeL > candidateEndPoint.Value.VolumeL )
                        {
                            // Если разница с объемом в последней точке заправки превышает установленный порог
                            if( ( currentPoint.VolumeL - candidateEndPoint.Value.VolumeL ) >= minFuelingVolumeL )
                            {
                                // Полагаем, что заправка еще идет

                                // Проверяем, может этот объем больше после "малой заправки"
                                candidateEndIndex = currentIndex;
                                candidateEndPoint = currentPoint;

                                // Only a step that rises at least minFuelingVolumeL above the last
                                // refuel point moves the end; smaller rises are ignored but do not
                                // end the refuel.
                                if( currentPoint.VolumeL < minBeginVolumeL )
                                    minBeginVolumeL = currentPoint.VolumeL;

                                if( currentPoint.VolumeL > maxEndVolumeL )
                                    maxEndVolumeL = currentPoint.VolumeL;
                            }
                            continue;
                        }
                        else
                        {
                            // Текущий объем меньше объема на конце предыдущей заправки

                            // Если разница в объеме превышает порог, или указанный временной интерал между событиями, заправки независимы
                            if( ( ( candidateEndPoint.Value.VolumeL - currentPoint.VolumeL ) >= minFuelingVolumeL ) || ( currentPoint.Timestamp - candidateBeginPoint.Value.Timestamp > minDurationBetweenEvents ) )
                            {
                                // Если размах превысил установленный порог
                                if( ( maxEndVolumeL.Value - minBeginVolumeL.Value ) > minFuelingVolumeL )
                                {
                                    // "Подозрение на заправку закончилось. Проверяем, есть ли подозрение на самостоятельную заправку - замер заправки больше порога. 
                                    // Если есть, добавляем в список событий с предположительными индексами начала и конца"
                                    newCandidates.Add( new IxvozoV3FuelEventCandidate() { OriginalBeginIndex = candidateBeginIndex.Value, OriginalEndIndex = candidateEndIndex.Value, EventType = FuelEventType.Fueling } );
                                }

                                // After a reset the next point becomes the new base, since the
                                // small-rise start is cleared too.
                                candidateBeginIndex = null;
                                candidateBeginPoint = null;

                                candidateEndIndex = null;
                                candidateEndPoint = null;

                                smallFuelingBeginIndex = null;
                                smallFuelingBeginPoint = null;

                                minBeginVolumeL = null;
                                maxEndVolumeL = null;
                            }

                            continue;
                        }
                    }
                }
            }

            // A refuel still open when a gap ends is never added; only refuels closed by a drop or
            // the time limit are kept.
            return newCandidates;
        }

        /// <summary>
        /// Создать фуел-события.
        /// </summary>
        /// <returns>Список найденных и созданных фуел-событий.</returns>
        [MethodImpl( MethodImplOptions.NoInlining )]
        private static List<IxvozoV3FuelEvent> CreateFuelEvents( IReadOnlyList<FuelPoint> fuelData, IReadOnlyList<IxvozoV3FuelEventCandidate> fuelCandidates )
        {
            // fuelCandidates and fuelData must not be null; there is no null check here.
            if( fuelCandidates.Count == 0 )
                return new List<IxvozoV3FuelEvent>();

            var fuelEvents = new List<IxvozoV3FuelEvent>( fuelCandidates.Count );

            foreach( var candidate in fuelCandidates )
            {
                var beginPoint = fuelData[candidate.OriginalBeginIndex];
                var endPoint = fuelData[candidate.OriginalEndIndex];

                // Event time is the end point, and the volumes are taken from the end points only,
                // not from the minimum and maximum seen inside the event.
                var fuelEvent = new IxvozoV3FuelEvent
                                    {
                                        EventType = candidate.EventType,

                                        BeginFuelVolumeL = beginPoint.VolumeL,
                                        EndFuelVolumeL = endPoint.VolumeL,

                                        Period = new DateTimeRange( beginPoint.Timestamp, endPoint.Timestamp ),
                                        Timestamp = endPoint.Timestamp,
                                    };
                fuelEvents.Add( fuelEvent );
            }

            return fuelEvents;
        }
    }
}
