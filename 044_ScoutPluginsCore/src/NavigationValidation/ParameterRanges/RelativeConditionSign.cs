/*
 * Comparison signs for range conditions, stored as a byte with Unknown at zero.
 */
namespace Scout.Plugins.Core.NavigationValidation.ParameterRanges
{
	public enum RelativeConditionSign : byte
	{
		Unknown,
		More,
		MoreOrEqual,
		Less,
		LessOrEqual
	}
}
