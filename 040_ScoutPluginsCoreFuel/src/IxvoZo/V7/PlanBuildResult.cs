/*
 * Bundles a processing plan with a nullable error code and optional text; the internal constructor
 * lets only this assembly create one.
 */
using Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning;

namespace Scout.Plugins.Core.Fuel.IxvoZo.V7
{
    public sealed class PlanBuildResult
    {
        internal PlanBuildResult(
            Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning.ProcessingPlan plan,
            PlanBuildErrorCode? errorCode, string errorText = null)
        {
            Plan = plan;
            // No check ties Plan to ErrorCode, so both can be null together.
            ErrorCode = errorCode;
            ErrorText = errorText;
        }
        public Scout.Plugins.Core.Fuel.IxvoZo.V7.Planning.ProcessingPlan Plan { get; private set; }
        public PlanBuildErrorCode? ErrorCode { get; private set; }
        public string ErrorText { get; private set; }
    }
}
