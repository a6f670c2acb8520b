/*
 * Holds one candidate fuel event: its type, id, a motor-off defueling flag, an optional parking
 * timestamp and a begin/end index range. The range has original indices plus optional overrides,
 * and BeginIndex and EndIndex fall back to the originals until they are set. Clone copies the
 * backing fields, so an index that was never overridden stays unset in the copy.
 */
using System;
using System.Diagnostics;
using Scout.Plugins.Core.Fuel.Contracts.Data;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
  [DebuggerDisplay("Кандидат: {GetEventTypeName()}")]
  internal sealed class EventCandidate
  {
    /// <summary>
    /// Null means no override, so BeginIndex reads OriginalBeginIndex instead.
    /// </summary>
    private int? _beginIndex;
    private int? _endIndex;

    /// <summary>
    /// Starts as 999 cut to the enum's byte (231), which GetEventTypeName reports as "Unknown"
    /// until a real type is assigned.
    /// </summary>
    public FuelEventType EventType { get; set; } = unchecked((FuelEventType) 999);
    public Guid Id { get; set; }
    public int OriginalBeginIndex { get; set; }
    public int OriginalEndIndex { get; set; }

    /// <summary>
    /// Once set, the value is pinned: with OriginalBeginIndex 5, setting 8 makes reads return 8
    /// even if the original later changes.
    /// </summary>
    public int BeginIndex
    {
      get => this._beginIndex ?? this.OriginalBeginIndex;
      set => this._beginIndex = new int?(value);
    }

    public int EndIndex
    {
      get => this._endIndex ?? this.OriginalEndIndex;
      set => this._endIndex = new int?(value);
    }

    public bool MotorOffDefueling { get; set; }
    public DateTime? ParkingAlignedTimestamp { get; set; }

    /// <summary>
    /// Any value other than Fueling or Defueling yields "Unknown".
    /// </summary>
    public string GetEventTypeName()
    {
      if (this.EventType == FuelEventType.Fueling)
        return "Fueling";
      return this.EventType == FuelEventType.Defueling ? "Defueling" : "Unknown";
    }

    /// <summary>
    /// Copies _beginIndex and _endIndex rather than the properties, so a clone with no override
    /// keeps following its own original indices.
    /// </summary>
    public EventCandidate Clone() => new EventCandidate()
    {
      EventType = this.EventType,
      Id = this.Id,
      MotorOffDefueling = this.MotorOffDefueling,
      _beginIndex = this._beginIndex,
      _endIndex = this._endIndex,
      OriginalBeginIndex = this.OriginalBeginIndex,
      OriginalEndIndex = this.OriginalEndIndex,
      ParkingAlignedTimestamp = this.ParkingAlignedTimestamp
    };
  }
}
