/*
 * An immutable pair of chart selection offsets. The constructor stores both values as given,
 * without ordering or range checks, and default(SmartChartSelectionRange) has both offsets at 0.
 */
using System;

namespace Scout.Plugins.Core.Client.Charts
{
    public struct SmartChartSelectionRange
    {
        private readonly Double _selectionBeginOffset;
        private readonly Double _selectionEndOffset;

        public Double SelectionBeginOffset
        {
            get { return _selectionBeginOffset; }
        }

        public Double SelectionEndOffset
        {
            get { return _selectionEndOffset; }
        }

        public SmartChartSelectionRange(Double selectionBeginOffset, Double selectionEndOffset)
        {
            _selectionBeginOffset = selectionBeginOffset;
            _selectionEndOffset = selectionEndOffset;
        }
    }
}
