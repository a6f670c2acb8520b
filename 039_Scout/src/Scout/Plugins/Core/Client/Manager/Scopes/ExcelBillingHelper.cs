/*
 * Builds an Excel workbook, returned as a byte array, that lists billing data for two sets of root
 * companies on two worksheets with the same layout. _PrepareExcelImportObjectStc flattens each set
 * into one ExcelBillingRow per billing object, and each row carries running company and license
 * indices. A header row from CreateTitleRow is put first, and the rows are loaded into the sheet
 * as columns. MergeCells uses the two index columns to merge company and license cells across
 * consecutive rows, and then those index columns are deleted. A null anywhere in the input
 * hierarchy makes the whole report fail.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using Scout.Plugins.Core.Billings;

namespace Scout.Plugins.Core.Client.Manager.Scopes
{
	public static class ExcelBillingHelper
	{
		/// <summary>
		/// One worksheet row. The merge and delete steps expect the properties to load as columns
		/// in this order, so Number is column 1, BillingLicenseNumber column 2, company fields
		/// columns 3–5 and license fields columns 6–8.
		/// </summary>
		private class ExcelBillingRow
		{
			#region Properties

			/// <summary>
			/// Running index of the company item, shared by all rows of that company. MergeCells
			/// groups company cells by this value.
			/// </summary>
			public int Number { get; set; }

			/// <summary>
			/// Running index of the license item, counted across all companies. MergeCells groups
			/// license cells by this value.
			/// </summary>
			public int BillingLicenseNumber { get; set; }

			public string ExecutorCompanyName { get; set; }

			public string TreeLevelNumber { get; set; }

			public string TreePath { get; set; }

			public string LicenseName { get; set; }

			public string TotalTerminalsCount { get; set; }

			public string ActiveTerminalsCount { get; set; }

			public string ObjectName { get; set; }

			public string StateNumber { get; set; }

			public string Status { get; set; }

			public string TerminalId { get; set; }

			public string TerminalType { get; set; }

			public string LastConnectionTime { get; set; }

			public string SimNumber { get; set; }

			public string FirmwareVersion { get; set; }

			public string DeviceType { get; set; }

			public string Description { get; set; }

			#endregion Properties
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static ExcelBillingRow CreateTitleRow()
		{
			// Header texts for the visible columns. Number and BillingLicenseNumber stay 0, which
			// does no harm: MergeCells starts at row 2, and both index columns are deleted
			// afterwards.
			return new ExcelBillingRow

			{
				ExecutorCompanyName = "Компания",
				TreeLevelNumber = "Уровень в дереве",
				TreePath = "Путь в дереве",
				LicenseName = "Лицензия",
				TotalTerminalsCount = "Всего терминалов",
				ActiveTerminalsCount = "Активных терминалов",
				ObjectName = "ТС",
				StateNumber = "Государственный номер ТС",
				Status = "Статус перепроверки",
				TerminalId = "Идентификатор терминала",
				TerminalType = "Тип терминала",
				LastConnectionTime = "Время последнего соединения",
				SimNumber = "Номер SIM-карты",
				FirmwareVersion = "Версия ПО терминала",
				DeviceType = "Тип устройства",
				Description = "Описание"
			};
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool RenderBillingReport(RootCompanyBillingInfoDto[] fullCompanies, RootCompanyBillingInfoDto[] simpleCompanies, out byte[] excelData)
		{
			// Set before any work, so a false return always leaves excelData null.
			excelData = null;
			using (var memStream = new MemoryStream())
			using (var excelPkg = new OfficeOpenXml.ExcelPackage(memStream))
			{
				// Добавить лист со СТС
				var sheet = excelPkg.Workbook.Worksheets.Add("Полный");
				// A null result means the input hierarchy held a null. The method then returns
				// false with no data.
				var objList = _PrepareExcelImportObjectStc(fullCompanies);
				if (objList == null) return false;

				var titleRow = CreateTitleRow();
				objList.Insert(0, titleRow);

				// The title row was inserted at index 0, so it lands in row 1 and data starts at
				// row 2.
				sheet.Cells["A1"].LoadFromCollection(objList);

				// Отформатировать
				sheet.Cells[1, 1, sheet.Dimension.End.Row, sheet.Dimension.End.Column].AutoFitColumns();
				sheet.Cells[1, 1, sheet.Dimension.End.Row, sheet.Dimension.End.Column].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
				var border = sheet.Cells[1, 1, sheet.Dimension.End.Row, sheet.Dimension.End.Column].Style.Border;
				border.Bottom.Style = border.Top.Style = border.Left.Style = border.Right.Style = ExcelBorderStyle.Thin;

				// Merges company name, tree level and tree path over each run of rows with the
				// same company index. The license columns 6–8 are merged the same way by license
				// index.
				MergeCells(sheet, 1, 3);
				MergeCells(sheet, 1, 4);
				MergeCells(sheet, 1, 5);

				MergeCells(sheet, 2, 6);
				MergeCells(sheet, 2, 7);
				MergeCells(sheet, 2, 8);

				// This runs only after the merges, because they read the index columns. Deleting
				// column 1 twice removes Number and then BillingLicenseNumber, which shifts the
				// visible columns to start at A.
				sheet.DeleteColumn(1); // Номер компании
				sheet.DeleteColumn(1); // Номер лицензии

				sheet.Row(1).Height = 50;

				sheet.Cells[1, 1, 1, sheet.Dimension.End.Column].Style.Font.Bold = true;
				sheet.Cells[1, 1, 1, sheet.Dimension.End.Column].AutoFilter = true;

				//Простой лист
				var sheet2 = excelPkg.Workbook.Worksheets.Add("Простой");
				// The second sheet repeats the same steps for the simple company set.
				var objList2 = _PrepareExcelImportObjectStc(simpleCompanies);
				if (objList2 == null) return false;

				var titleRow2 = CreateTitleRow();
				objList2.Insert(0, titleRow2);

				sheet2.Cells["A1"].LoadFromCollection(objList2);

				// Отформатировать
				sheet2.Cells[1, 1, sheet2.Dimension.End.Row, sheet2.Dimension.End.Column].AutoFitColumns();
				sheet2.Cells[1, 1, sheet2.Dimension.End.Row, sheet2.Dimension.End.Column].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
				var border2 = sheet2.Cells[1, 1, sheet2.Dimension.End.Row, sheet2.Dimension.End.Column].Style.Border;
				border2.Bottom.Style = border2.Top.Style = border2.Left.Style = border2.Right.Style = ExcelBorderStyle.Thin;

				MergeCells(sheet2, 1, 3);
				MergeCells(sheet2, 1, 4);
				MergeCells(sheet2, 1, 5);

				MergeCells(sheet2, 2, 6);
				MergeCells(sheet2, 2, 7);
				MergeCells(sheet2, 2, 8);

				sheet2.DeleteColumn(1); // Номер компании
				sheet2.DeleteColumn(1); // Номер лицензии

				sheet2.Row(1).Height = 50;

				sheet2.Cells[1, 1, 1, sheet2.Dimension.End.Column].Style.Font.Bold = true;
				sheet2.Cells[1, 1, 1, sheet2.Dimension.End.Column].AutoFilter = true;
				excelPkg.Save();

				// GetBuffer can return a buffer larger than the written data. Only Length bytes
				// are copied, so the result holds exactly the saved package.
				excelData = new byte[memStream.Length];
				Array.Copy(memStream.GetBuffer(), excelData, excelData.Length);
			}
			return true;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static Collection<ExcelBillingRow> _PrepareExcelImportObjectStc(RootCompanyBillingInfoDto[] companies)
		{
			// Rows go in depth-first order: root, company item, license, object row. Because of
			// this order, equal indices always sit in consecutive rows.
			var result = new Collection<ExcelBillingRow>();
			// Both counters run across every root in the array and are never reset. This keeps
			// company and license numbers distinct between roots.
			var companyRowIndex = 0;
			var licenseRowIndex = 0;
			foreach (var rootCompanyBillingInfoDto in companies)
			{
				// Tracks whether this root produced at least one object row.
				var isProcessor = false;
				if (rootCompanyBillingInfoDto == null ||
					rootCompanyBillingInfoDto.BillingCompanyItems == null)
				{
					// A null node or a null child array at any level aborts the whole list with
					// null, not just that branch.
					return null;
				}
				foreach (var companyItem in rootCompanyBillingInfoDto.BillingCompanyItems)
				{
					if (companyItem == null ||
						companyItem.BillingLicensesItems == null)
					{
						return null;
					}
					foreach (var license in companyItem.BillingLicensesItems)
					{
						if (license == null ||
							license.BillingObjectRows == null)
						{
							return null;
						}
						foreach (var billingObjectRowDto in license.BillingObjectRows)
						{
							var stc = new ExcelBillingRow();
							stc.Number = companyRowIndex;
							stc.BillingLicenseNumber = licenseRowIndex;
							stc.ExecutorCompanyName = companyItem.CompanyItemName;
							stc.TreeLevelNumber = companyItem.CompanyTreeLevelNumber;
							stc.TreePath = companyItem.CompanyTreePath;
							stc.LicenseName = license.LicenseName;
							stc.TotalTerminalsCount = license.TotalTerminalsCount;
							stc.ActiveTerminalsCount = license.ActiveTerminalsCount;
							stc.ObjectName = billingObjectRowDto.ObjectName;
							stc.StateNumber = billingObjectRowDto.StateNumber;
							stc.Status = billingObjectRowDto.Status;
							stc.TerminalId = billingObjectRowDto.TerminalId;
							stc.TerminalType = billingObjectRowDto.TerminalType;
							stc.LastConnectionTime = billingObjectRowDto.LastConnectionTime;
							stc.SimNumber = billingObjectRowDto.SimNumber;
							stc.FirmwareVersion = billingObjectRowDto.FirmwareVersion;
							stc.DeviceType = billingObjectRowDto.DeviceType;
							stc.Description = billingObjectRowDto.Description;
							result.Add(stc);
							isProcessor = true;
						}
						// The license index goes up even when the license has no object rows, so
						// index values can skip numbers.
						++licenseRowIndex;
					}
					++companyRowIndex;
				}
				// A root with no object rows still gets one row, built from its first company and
				// that company's first license, with the object fields left null. Example: one
				// company with one empty license moves both counters from 0 to 1, so this row gets
				// Number 1 and BillingLicenseNumber 1.
				if (!isProcessor && rootCompanyBillingInfoDto.BillingCompanyItems.Length != 0 && rootCompanyBillingInfoDto.BillingCompanyItems[0].BillingLicensesItems != null && rootCompanyBillingInfoDto.BillingCompanyItems[0].BillingLicensesItems.Length != 0)
				{

					var stc = new ExcelBillingRow();
					stc.Number = companyRowIndex;
					stc.BillingLicenseNumber = licenseRowIndex;
					stc.ExecutorCompanyName = rootCompanyBillingInfoDto.BillingCompanyItems[0].CompanyItemName;
					stc.TreeLevelNumber = rootCompanyBillingInfoDto.BillingCompanyItems[0].CompanyTreeLevelNumber;
					stc.TreePath = rootCompanyBillingInfoDto.BillingCompanyItems[0].CompanyTreePath;
					stc.LicenseName = rootCompanyBillingInfoDto.BillingCompanyItems[0].BillingLicensesItems[0].LicenseName;
					stc.TotalTerminalsCount = rootCompanyBillingInfoDto.BillingCompanyItems[0].BillingLicensesItems[0].TotalTerminalsCount;
					stc.ActiveTerminalsCount = rootCompanyBillingInfoDto.BillingCompanyItems[0].BillingLicensesItems[0].ActiveTerminalsCount;
					result.Add(stc);
				}
			}
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void MergeCells(OfficeOpenXml.ExcelWorksheet excelWorksheet, int col, int toColIndex)
		{
			// Scans from row 2 down, extending a run while the value in column col equals the
			// run's value. When the value changes, the cells of toColIndex over the finished run
			// are merged. Example: values 0,0,1,1,1 in rows 2–6 merge rows 2–3, and then the final
			// step merges rows 4–6.
			var firstRow = 2;
			var prevRow = 2;
			var prevValue = excelWorksheet.Cells[2, col].Value;
			for (int i = 2; i <= excelWorksheet.Dimension.End.Row; i++)
			{
				// The values are boxed integers here, so Equals compares them by number.
				if (excelWorksheet.Cells[i, col].Value.Equals(prevValue))
				{
					prevRow = i;
				}
				else
				{
					prevValue = excelWorksheet.Cells[i, col].Value;
					excelWorksheet.Cells[firstRow, toColIndex, prevRow, toColIndex].Merge = true;
					firstRow = i;
					prevRow = i;
				}
			}
			// Closes the last run, which the loop never reaches inside its else branch. If the
			// sheet has only the title row, the loop does not run, and only this merge over row 2
			// is applied.
			excelWorksheet.Cells[firstRow, toColIndex, prevRow, toColIndex].Merge = true;
		}

	}
}
