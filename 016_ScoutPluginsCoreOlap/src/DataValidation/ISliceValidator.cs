/*
 * Contract that checks one slice for a target id at a slice timestamp and reports the outcome.
 */
using Scout.Plugins.Core.Olap.DataSlicing;

namespace Scout.Plugins.Core.Olap.DataValidation
{
    public interface ISliceValidator
    {
        SliceValidationInfo Validate(ISliceData slice, System.Guid targetId, SliceTimestamp sliceTimestamp);
    }
}
