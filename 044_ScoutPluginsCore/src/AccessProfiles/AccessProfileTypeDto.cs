/*
 * Profile kinds stored in one byte, with Unknown as the default zero.
 */
namespace Scout.Plugins.Core.AccessProfiles
{
	public enum AccessProfileTypeDto : byte
	{
		Unknown = 0,
		UserBase = 1,
		UserCustom = 2,
		Company = 3
	}
}
