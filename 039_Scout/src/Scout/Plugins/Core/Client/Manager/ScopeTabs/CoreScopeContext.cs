/*
 * Relays unit, terminal and position notifications to subscribers of the matching events. Each
 * public Notify method forwards its arguments to one of two private generic helpers. The helpers
 * drop the call when any argument or the handler list is null, and otherwise invoke the handlers.
 * A handler exception is logged and swallowed, so callers never see it. No state is kept beyond
 * the event subscriptions themselves.
 */
using System;
using System.Collections.Generic;
using Scout.Plugins.Core.Terminals;
using Scout.Plugins.Core.Units;
using Scout.Plugins.Core.Positions;
using Scout.Infrastructure.Logging;

namespace Scout.Plugins.Core.Client.Manager.ScopeTabs
{
    using System;
    using System.Collections.Generic;
    using Scout.Plugins.Core.Terminals;
    using Scout.Plugins.Core.Units;
    using Scout.Plugins.Core.Positions;
    using Scout.Infrastructure.Logging;

    public class CoreScopeContext
    {
        /// <summary>
        /// Carries whole lists rather than single units, and an empty list is not null, so it still
        /// reaches subscribers.
        /// </summary>
        public event System.Action<System.Collections.Generic.IReadOnlyList<UnitDto>> LoadedUnits;
        public event System.Action<System.Collections.Generic.IReadOnlyList<UnitDto>> CreatedUnits;
        public event System.Action<System.Collections.Generic.IReadOnlyList<UnitDto>> ChangedUnits;
        public event System.Action<System.Collections.Generic.IReadOnlyList<UnitDto>> DeletedUnits;
        /// <summary>
        /// Receives the unit first and the terminal second, the reverse order of
        /// ChangedTerminalUnit.
        /// </summary>
        public event System.Action<UnitDto, TerminalDto> ChangedUnitTerminal;

        public event System.Action<System.Collections.Generic.IReadOnlyList<TerminalDto>> CreatedTerminals;
        public event System.Action<System.Collections.Generic.IReadOnlyList<TerminalDto>> ChangedTerminals;
        public event System.Action<System.Collections.Generic.IReadOnlyList<TerminalDto>> DeletedTerminals;
        public event System.Action<TerminalDto, UnitDto> ChangedTerminalUnit;

        public event System.Action<System.Collections.Generic.IReadOnlyList<UnitDto>> CreatedTerminalUnits;

        /// <summary>
        /// Raised only by NotifyCreatedPositions.
        /// </summary>
        public event System.Action<System.Collections.Generic.IReadOnlyList<PositionDto>> CreatedCreatedPositions;

        public void NotifyLoadedUnits(IReadOnlyList<UnitDto> unit)
        {
            Notify(LoadedUnits, unit);
        }
        public void NotifyCreatedUnits(IReadOnlyList<UnitDto> unit)
        {
            Notify(CreatedUnits, unit);
        }
        public void NotifyChangedUnits(IReadOnlyList<UnitDto> unit)
        {
            Notify(ChangedUnits, unit);
        }
        public void NotifyDeletedUnits(IReadOnlyList<UnitDto> units)
        {
            Notify(DeletedUnits, units);
        }
        public void NotifyChangedUnitTerminal(UnitDto unit, TerminalDto terminal)
        {
            Notify(ChangedUnitTerminal, unit, terminal);
        }

        public void NotifyCreatedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            Notify(CreatedTerminals, terminals);
        }
        public void NotifyChangedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            Notify(ChangedTerminals, terminals);
        }
        public void NotifyDeletedTerminals(IReadOnlyList<TerminalDto> terminals)
        {
            Notify(DeletedTerminals, terminals);
        }
        public void NotifyChangedTerminalUnit(TerminalDto terminal, UnitDto unit)
        {
            Notify(ChangedTerminalUnit, terminal, unit);
        }

        public void NotifyCreatedTerminalUnits(IReadOnlyList<UnitDto> units)
        {
            Notify(CreatedTerminalUnits, units);
        }

        public void NotifyCreatedPositions(IReadOnlyList<PositionDto> positions)
        {
            Notify(CreatedCreatedPositions, positions);
        }


        /// <summary>
        /// The event's current delegate is passed in as a value, so the null check and the
        /// invocation see the same handler list even if a subscriber detaches in between.
        /// </summary>
        private void Notify<T>(Action<T> action, T arg) where T :class 
        {
            // A null list raises nothing, so subscribers never get null, though an empty list is
            // still delivered.
            if (arg == null)
                return;

            if (action == null)
                return;

            // A multicast delegate stops at the first handler that throws, so later subscribers
            // miss this notification, and the exception is only logged.
            try
            {
                // Notify listeners.
                action.Invoke(arg);
            }
            catch (Exception ex)
            {
                // Log exception.
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }

        /// <summary>
        /// Follows the same rules as the single-argument helper, except that either argument being
        /// null suppresses the event.
        /// </summary>
        private void Notify<T1,T2>(Action<T1, T2> action, T1 arg1, T2 arg2) where T1 :class where T2 : class
        {
            if (arg1 == null)
                return;

            if (arg2 == null)
                return;

            if (action == null)
                return;

            try
            {
                // Notify listeners.
                action.Invoke(arg1, arg2);
            }
            catch (Exception ex)
            {
                // Log exception.
                LogManager.ExceptionLog.ErrorException(ex);
            }
        }
    }
}
