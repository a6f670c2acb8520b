/*
 * License kinds stored as one byte, with Unknown as the default zero.
 */
namespace Scout.Plugins.Core.Billings
{
	public enum LicenseInfoType : byte
	{
		Unknown,
		Standart,
		Universal,
		Protocol,
		Demo,
		Trial,
		Testing,
		Commercial
	}
}
