/*
 * Carries either the result or the error of a fuel algorithm run, depending on which constructor
 * builds it.
 */
using System.Runtime.CompilerServices;

namespace Scout.Plugins.Core.Fuel.Contracts
{
    public sealed class FuelAlgorithmOutput
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelAlgorithmOutput(FuelAlgorithmOutputData data)
        {
            Data = data;
            // A result-built instance has a null ErrorCode, so callers can tell the two cases
            // apart by ErrorCode.HasValue. Testing Data is less reliable because this constructor
            // accepts a null Data.
            ErrorCode = null;
            ErrorText = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FuelAlgorithmOutput(FuelAlgorithmErrorCode errorCode, string errorText = null)
        {
            Data = null;
            ErrorCode = errorCode;
            // ErrorText stays null when the caller omits it.
            ErrorText = errorText;
        }

        public FuelAlgorithmOutputData Data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public FuelAlgorithmErrorCode? ErrorCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        
        public string ErrorText { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
    }
}
