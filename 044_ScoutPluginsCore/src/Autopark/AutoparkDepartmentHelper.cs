/*
 * Maps an AutoparkDepartment value to its localized title from the Resources class. Each of the
 * five listed members has its own resource string, and any other value, such as an undefined
 * number cast to the enum, returns null.
 */
using Scout.Plugins.Core.Properties;

namespace Scout.Plugins.Core.Autopark
{
	public static class AutoparkDepartmentHelper
	{
		public static string GetDepartmentTitle(AutoparkDepartment autoparkDepartment)
		{
			switch (autoparkDepartment)
			{
				case AutoparkDepartment.None:
					return Resources.Autopark_Department_None;
				case AutoparkDepartment.Use:
					return Resources.Autopark_Department_Use;
				case AutoparkDepartment.Replacement:
					return Resources.Autopark_Department_Replacement;
				case AutoparkDepartment.Sale:
					return Resources.Autopark_Department_Sale;
				case AutoparkDepartment.Reserve:
					return Resources.Autopark_Department_Reserve;
				default:
					return null;
			}
		}
	}
}
