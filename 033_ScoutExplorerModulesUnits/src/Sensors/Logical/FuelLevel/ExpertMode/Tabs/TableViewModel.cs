/*
 * Builds one list of event rows per processing stage from the debug log on a background task, then
 * shows the selected list in a bindable collection. UpdateAsync computes the lists and re-applies
 * the last selected index; ChangeStage copies one list into Events. List 0 holds every detection
 * event, with its 1-based row number and the first stage whose data lacks it. List n, for n of 1
 * or more, holds the events present before stage n, in their stage-n version where one exists, and
 * flags those dropped at stage n. Events absent from the detection data are never shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Common;
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.Sensors.Logical.FuelLevel.ExpertMode.Tabs
{
    internal class TableViewModel : ViewModelBase
    {
        /// <summary>
        /// Index 0 is the detection list and index n the list for 1-based stage n; the whole list
        /// is replaced on each update.
        /// </summary>
        private IReadOnlyList<IReadOnlyList<EventViewModel>> _eventsByStage;
        /// <summary>
        /// The last index that was shown successfully; an out-of-range request leaves it unchanged,
        /// and each update re-applies it.
        /// </summary>
        private int _selectedIndex;
        private ObservableCollection<EventViewModel> _events;
        public ObservableCollection<EventViewModel> Events
        {
            get => _events;
            private set
            {
                _events = value;
                RaisePropertyChanged(nameof(TableViewModel.Events));
            }
        }

        public TableViewModel()
        {
            _events = new ObservableCollection<EventViewModel>();
            // Starting empty makes ChangeStage before the first update take its empty-collection
            // branch.
            _eventsByStage = new EventViewModel[0][];
        }

        public async Task UpdateAsync(ProcessingData processingData)
        {
            // Update runs on the thread pool; the await resumes on the caller's synchronization
            // context when there is one, and ChangeStage then runs there.
            _eventsByStage = await Task.Run(() => Update(processingData));
            ChangeStage(_selectedIndex);
        }

        private static IReadOnlyList<IReadOnlyList<EventViewModel>> Update(ProcessingData processingData)
        {
            var result = new List<IReadOnlyList<EventViewModel>>(processingData.Plan.StagePlanItems.Count + 1);
            var log = processingData.DebugLog;
            // With no stage data or no output the result is empty, so every ChangeStage call then
            // shows an empty table.
            if (log?.StageData == null || log.StageData.Count == 0 || processingData.Output == null)
            {
                return result;
            }

            var currentSet = new List<EventViewModel>();
            // Maps event Id to its 1-based row number; later lists use it both to number rows and
            // to skip events not in the detection data.
            var currentSetById = new Dictionary<Guid, int>();
            IReadOnlyList<EventViewModel> detectionEvents = CreateEventsForDetectionStage(processingData);

            foreach (var item in detectionEvents)
            {
                currentSetById[item.Event.Id] = item.Index;
                currentSet.Add(item);
            }

            result.Add(currentSet);
            // The first stage at which each event goes missing; each list uses it to decide which
            // rows it marks as deleted.
            var deleteDates = new Dictionary<Guid, int?>(detectionEvents.Count);
            foreach (EventViewModel item in detectionEvents)
            {
                deleteDates[item.Event.Id] = item.DeletedAtStage;
            }

            currentSet = new List<EventViewModel>();
            var firstStageEvents = processingData.DebugLog.StageData[0].Events;
            {   // Events on the first (0) stage. Use the detection data for the events (it contains updates).
                // Indexed assignment keeps the last entry if a stage repeats an Id.
                var updatedEventsById = new Dictionary<Guid, Plugins.Core.Fuel.Contracts.Data.FuelEvent>(firstStageEvents.Count);
                foreach (var item in firstStageEvents)
                {
                    updatedEventsById[item.Id] = item;
                }

                foreach (var item in detectionEvents)
                {
                    if (!currentSetById.TryGetValue(item.Event.Id, out var index))
                    {
                        continue;
                    }
                    var currentEvent = item.Event;
                    if (updatedEventsById.TryGetValue(currentEvent.Id, out var updatedEvent))
                    {
                        currentEvent = updatedEvent;
                    }
                    deleteDates.TryGetValue(currentEvent.Id, out var deletedAtStage);
                    // A null date or a later stage keeps the row live while it still carries that
                    // later stage number.
                    if (deletedAtStage != 1)
                    {
                        currentSet.Add(new EventViewModel(
                            currentEvent,
                            index,
                            isDeleted: false,
                            deletedAtStage));
                    }
                    else
                    {
                        currentSet.Add(new EventViewModel(
                            currentEvent,
                            index,
                            isDeleted: true,
                            deletedAtStage: 1));
                    }
                }

                result.Add(currentSet);
            }

            var stageData = processingData.DebugLog.StageData;
            // Example: with three stages, i takes the values 2 and 3, which gives four lists in
            // total; list 2 walks stage 1 (index 0) and takes versions from stage 2 (index 1).
            for (int i = 2; i < stageData.Count + 1; i++)
            {
                // Reset the collection
                currentSet = new List<EventViewModel>();
                var currentStageEvents = processingData.DebugLog.StageData[i - 2].Events;
                var previousStageEvents = processingData.DebugLog.StageData[i - 1].Events;
                var previousEvents = new Dictionary<Guid, Plugins.Core.Fuel.Contracts.Data.FuelEvent>(previousStageEvents.Count);
                foreach (var item in previousStageEvents)
                {
                    previousEvents[item.Id] = item;
                }

                foreach (var item in currentStageEvents)
                {
                    if (!currentSetById.TryGetValue(item.Id, out var index))
                    {
                        continue;
                    }
                    var currentEvent = item;
                    // An event dropped at stage i has no newer version, so it is shown in its
                    // stage i-1 version with the deleted flag.
                    if (previousEvents.TryGetValue(item.Id, out var updatedEvent))
                    {
                        currentEvent = updatedEvent;
                    }

                    deleteDates.TryGetValue(currentEvent.Id, out var deletedAtStage);
                    if (deletedAtStage != i)
                    {
                        currentSet.Add(new EventViewModel(
                            currentEvent,
                            index,
                            isDeleted: false,
                            deletedAtStage));
                    }
                    else
                    {
                        currentSet.Add(new EventViewModel(
                            currentEvent,
                            index,
                            isDeleted: true,
                            deletedAtStage));
                    }
                }

                result.Add(currentSet);
            }

            return result;
        }

        /// <summary>
        /// Numbers every detection event from 1, in the dictionary's enumeration order, and records
        /// the first 1-based stage whose event set lacks it. Dictionary.Add throws
        /// ArgumentException on a repeated Id within the detection data or within one stage.
        /// </summary>
        private static IReadOnlyList<EventViewModel> CreateEventsForDetectionStage(ProcessingData processingData)
        {
            if (processingData == null ||
                processingData.DebugLog == null ||
                processingData.DebugLog.StageData == null ||
                processingData.DebugLog.StageData.Count == 0)
            {
                return new List<EventViewModel>();
            }

            // The detection events (saved by the debug log) has all the updates and final value.
            // Match it with the stage events and create the view models
            var detectionEvents = new Dictionary<Guid, Plugins.Core.Fuel.Contracts.Data.FuelEvent>(processingData.DebugLog.DetectionData.Events.Count);
            foreach (var item in processingData.DebugLog.DetectionData.Events)
            {
                detectionEvents.Add(item.Id, item);
            }


            var deleteDates = new Dictionary<Guid, int?>(detectionEvents.Count);
            // Stage numbers are 1-based to match Update, where list n shows stage n.
            int stageIndex = 1;
            foreach (var item in processingData.DebugLog.StageData) // Go over the data by stage
            {
                var eventsInStage = new Dictionary<Guid, Plugins.Core.Fuel.Contracts.Data.FuelEvent>(item.Events.Count);
                foreach (var eventItem in item.Events)
                {
                    eventsInStage.Add(eventItem.Id, eventItem);
                }

                // Only the first absence counts, so an event that comes back in a later stage
                // keeps the earlier deletion stage.
                foreach (var detectionEventItem in detectionEvents)
                {
                    if (!eventsInStage.ContainsKey(detectionEventItem.Key) &&   // Event missing in the stage !!
                        !deleteDates.ContainsKey(detectionEventItem.Key))       // Not marked as deleted yet
                    {
                        deleteDates[detectionEventItem.Key] = stageIndex;   // Mark the stage index as the delete stage
                    }
                }

                stageIndex++;
            }

            var eventViewModels = new List<EventViewModel>(detectionEvents.Count);
            int index = 1;
            foreach (var item in detectionEvents)
            {
                // Events present in every stage get null here and count as not deleted.
                deleteDates.TryGetValue(item.Key, out var deletedStageIndex);
                var eventViewModel = new EventViewModel(
                    item.Value,
                    index,
                    isDeleted: deletedStageIndex != null,
                    deletedAtStage: deletedStageIndex);
                eventViewModels.Add(eventViewModel);
                index++;
            }

            return eventViewModels;
        }

        /// <summary>
        /// An index at or past the end swaps in a new empty collection and raises Events' change
        /// notification, without changing the selection. Otherwise the existing collection is
        /// refilled in place, so bindings see only its own item notifications.
        /// </summary>
        public void ChangeStage(int stageIndex)
        {
            var eventsByStage = _eventsByStage;
            if (eventsByStage.Count <= stageIndex)
            {
                Events = new ObservableCollection<EventViewModel>();
                return;
            }

            _selectedIndex = stageIndex;
            _events.Clear();
            foreach (var item in eventsByStage[stageIndex])
            {
                _events.Add(item);
            }
        }
    }
}
