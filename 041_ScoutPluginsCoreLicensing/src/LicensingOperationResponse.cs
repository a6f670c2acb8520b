/*
 * Reports the outcome of a licensing operation as a success flag and an error message, both plain
 * fields read and written through pass-through properties.
 */
namespace Scout.Plugins.Core.Licensing
{
    public class LicensingOperationResponse
    {
        /// <summary>
        /// False until set, so a freshly created instance reads as a failure.
        /// </summary>
        private bool success;
        private string errorMessage;
        public bool Success
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.success;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.success = value;
            }
        }
        /// <summary>
        /// Independent of Success: nothing clears it on success or requires it on failure, and it
        /// stays null until assigned.
        /// </summary>
        public string ErrorMessage
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this.errorMessage;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this.errorMessage = value;
            }
        }
    }
}
