/*
 * Result of a single-driver lookup by token, holding either a driver with its group or an error
 * code. Each public constructor fills one side of that split: the success form leaves ErrorCode
 * null, and the error form leaves Driver and DriversGroup null. The internal constructor takes all
 * three as given, so code inside the assembly can build any combination.
 */
namespace Scout.Plugins.Core.Drivers
{
    public class GetSingleDriverResponse
    {
        public GetSingleDriverResponse(
            DriverDto driver,
            DriversGroupDto driverGroup)
        {
            this.Driver = driver;
            this.DriversGroup = driverGroup;
            this.ErrorCode = null;
        }

        public GetSingleDriverResponse(GetSingleDriverErrorCode errorCode)
        {
            this.Driver = null;
            this.DriversGroup = null;
            this.ErrorCode = errorCode;
        }

        internal GetSingleDriverResponse(
            DriverDto driver,
            DriversGroupDto driverGroup,
            GetSingleDriverErrorCode? errorCode)
        {
            this.Driver = driver;
            this.DriversGroup = driverGroup;
            this.ErrorCode = errorCode;
        }

        public DriverDto Driver { get; private set; }

        public DriversGroupDto DriversGroup { get; private set; }

        public GetSingleDriverErrorCode? ErrorCode { get; private set; }
    }
}
