/*
 * Builds an Excel sheet from one SP395 parameter record through Office COM interop and saves it as
 * an .xlsx in the application's base directory. A row counter moves down the sheet through four
 * blocks: basic device info, the f1/t1/t2 values, a calibration table and other settings. Inside
 * each row a column cursor advances after each write, so label/value pairs fill consecutive cells.
 * After each block is filled, its cells get borders, left alignment and auto-fit widths, and its
 * label cells are bolded and colored. The save result becomes the return value, and Excel is
 * closed after either outcome.
 */
using System;
using System.IO;
using System.Windows;
using torsaTix.Core;

namespace torsaTix.PC.ViewModels
{
	
	public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
	{
		/// <summary>
		/// Returns true when SaveAs succeeds and false when it throws; in both cases the workbook
		/// is closed unsaved and the hidden Excel instance is told to quit.
		/// </summary>
		public bool ExcelSP395ParaSave(CsvSP395Para one)
		{
			// Used only in the warning text; the saved path below is built from the same format.
			string filename = string.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC);

			// Sets NativePathName as a side effect, e.g. ProductId "P1", SN "007", MAC "AB" gives
			// "<base dir>\P1_007_AB_Parameter.xlsx".
			NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC));


			// Starts a hidden Excel instance, so Excel must be installed on the machine.
			Microsoft.Office.Interop.Excel.Application oXL = new Microsoft.Office.Interop.Excel.Application();
			oXL.Visible = false;
			Microsoft.Office.Interop.Excel.Workbooks workbooks = oXL.Workbooks;
			Microsoft.Office.Interop.Excel.Workbook workbook = workbooks.Add(System.Reflection.Missing.Value);//创建一个新的工作簿
			Microsoft.Office.Interop.Excel.Worksheet s = workbook.ActiveSheet;
      // MyColor is the font color for label cells; BgColor fills the single-cell block headers.
      ulong MyColor = Color.IndianBlue;
      ulong BgColor = Color.OragneYellow;

      //信息栏头部,是每一行第一个数据所在列，如果头部信息从A列开始就是1，如果B列开始，就是2
      int CursorStart = 1; 
			// i is the current 1-based sheet row; CursorY marks the first row of the block being
			// filled, for the styling ranges.
			int CusorX, CursorY, i = 1;

			// oXL.Cells addresses the active sheet, which is s, so writes through oXL and ranges
			// taken from s refer to the same cells.
			oXL.Cells[1, 1] = "system";
			Microsoft.Office.Interop.Excel.Range rg = s.Range[s.Cells[i, CursorStart], s.Cells[i, CursorStart]];
			rg.Cells.Interior.Color = BgColor;
			rg.EntireColumn.AutoFit();

			i++;
			
      //*****基本信息栏
      CusorX = CursorStart; CursorY = i; //当前光标
			// The basic block fills rows 2 to 6 with up to two label/value pairs per row.
			oXL.Cells[i, CusorX++] = "PN";
			oXL.Cells[i, CusorX++] = one.PN.ToString();
			oXL.Cells[i, CusorX++] = "SN";
			oXL.Cells[i, CusorX++] = one.SN;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "Mac";
			oXL.Cells[i, CusorX++] = one.MAC;
			oXL.Cells[i, CusorX++] = "DevName";
			oXL.Cells[i, CusorX++] = one.SysDeviceName;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "time";
			oXL.Cells[i, CusorX++] = one.time;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "HardV";
			oXL.Cells[i, CusorX++] = one.SysHardVersion;
			oXL.Cells[i, CusorX++] = "SoftV";
			oXL.Cells[i, CusorX++] = one.SysSoftVersion;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "ScrTime";
			oXL.Cells[i, CusorX++] = one.ScreenOffTime.ToString()+"S";
			oXL.Cells[i, CusorX++] = "PowTime";
			oXL.Cells[i, CusorX++] = one.PowerOffTime.ToString() + "S";

			// No increment follows the last row, so ix is the block's last row (6 here).
			int ix = i;

			//设置样式
			Microsoft.Office.Interop.Excel.Range rx = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart + 3]];
			// The bordered range spans rows 2..6 and columns 1..4; labels sit in columns 1 and 3,
			// which are bolded next.
			rx.EntireColumn.AutoFit();
			rx.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
			rx.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

			rg = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			rg = s.Range[s.Cells[CursorY, CursorStart+2], s.Cells[ix, CursorStart + 2]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;


      //*****Gw信息栏
      i++;

      // Section header at row 7, filled with BgColor like "system" in row 1.
      oXL.Cells[i, 1] = "TTA/HST/NDSA";
      rg = s.Range[s.Cells[i, CursorStart], s.Cells[i, CursorStart]];
			rg.Cells.Interior.Color = BgColor;
			rg.EntireColumn.AutoFit();

			// f1, t1 and t2 share row 8, giving six columns, hence the range out to CursorStart +
			// 5 and labels in columns 1, 3 and 5.
			i++;CursorY = i; //当前光标
			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "f1";
			oXL.Cells[i, CusorX++] = one.Ptsa.f1.ToString("F4");
			oXL.Cells[i, CusorX++] = "t1";
			oXL.Cells[i, CusorX++] = one.Ptsa.t1.ToString("F4");
			oXL.Cells[i, CusorX++] = "t2";
			oXL.Cells[i, CusorX++] = one.Ptsa.t2.ToString("F4");
			ix = i;

			//设置样式
			 rx = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart + 5]];
			rx.EntireColumn.AutoFit();
			rx.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
			rx.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

			//设置标题栏格式，按行按列
			rg = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			rg = s.Range[s.Cells[CursorY, CursorStart + 2], s.Cells[ix, CursorStart + 2]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			rg = s.Range[s.Cells[CursorY, CursorStart + 4], s.Cells[ix, CursorStart + 4]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			

			//*****标定信息栏
			i = i + 2;
			// Adding 2 leaves row 9 blank; row 10 is a column header with an empty corner cell,
			// and rows 11 to 14 each hold Current, DI and AD for one point.
			CusorX = CursorStart;CursorY = i; //当前光标
			oXL.Cells[i, CusorX++] = "";
			oXL.Cells[i, CusorX++] = "Current";
			oXL.Cells[i, CusorX++] = "DI";
			oXL.Cells[i, CusorX++] = "AD";
			i++;
			CusorX = CursorStart;

			oXL.Cells[i, CusorX++] = "t365";
			oXL.Cells[i, CusorX++] = one.Ptsa.cT365;
			oXL.Cells[i, CusorX++] = one.Ptsa.t365Di;
			oXL.Cells[i, CusorX++] = one.Ptsa.t365d;
			i++;
			CusorX = CursorStart;

			oXL.Cells[i, CusorX++] = "s365";
			oXL.Cells[i, CusorX++] = one.Ptsa.cS365;
			oXL.Cells[i, CusorX++] = one.Ptsa.s365Di;
			oXL.Cells[i, CusorX++] = one.Ptsa.s365d;
			i++;
			CusorX = CursorStart;

			oXL.Cells[i, CusorX++] = "t420";
			oXL.Cells[i, CusorX++] = one.Ptsa.cT420;
			oXL.Cells[i, CusorX++] = one.Ptsa.t420Di;
			oXL.Cells[i, CusorX++] = one.Ptsa.t420d;
			i++;
			CusorX = CursorStart;

			oXL.Cells[i, CusorX++] = "s420";
			oXL.Cells[i, CusorX++] = one.Ptsa.cS420;
			oXL.Cells[i, CusorX++] = one.Ptsa.s420Di;
			oXL.Cells[i, CusorX++] = one.Ptsa.s420d;

			ix = i;

			//设置样式
			rx = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart + 3]];
			rx.EntireColumn.AutoFit();
			rx.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
			rx.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

			//设置标题栏格式
			rg = s.Range[s.Cells[CursorY, CursorStart + 1], s.Cells[CursorY, CursorStart + 4]];
			// Bolds the header row 10 from column 2 rightward, then the row labels in column 1 for
			// rows 10..14.
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			rg = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;


			//*****Other信息栏
			i++;
			// The second increment leaves row 15 blank, so this block runs from row 16 to row 20.
			i++;
			CusorX = CursorStart; CursorY = i; //当前光标
			oXL.Cells[i, CusorX++] = "Solution";
			oXL.Cells[i, CusorX++] = one.Ptsa.Solution;
			oXL.Cells[i, CusorX++] = "CalInfo";
			oXL.Cells[i, CusorX++] = one.Ptsa.PtsaCalInfo;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "Min";
			oXL.Cells[i, CusorX++] = one.Ptsa.MinRange;
			oXL.Cells[i, CusorX++] = "Max";
			oXL.Cells[i, CusorX++] = one.Ptsa.MaxRange;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "ColorTh";
			oXL.Cells[i, CusorX++] = one.Ptsa.ColorThreshold.ToString("F4");
			oXL.Cells[i, CusorX++] = "TurbTH";
			oXL.Cells[i, CusorX++] = one.Ptsa.TurbThreshold.ToString("F4");
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "PName";
			oXL.Cells[i, CusorX++] = one.Ptsa.SName;
			oXL.Cells[i, CusorX++] = "Factor";
			oXL.Cells[i, CusorX++] = one.Ptsa.Ratio;
			i++;

			CusorX = CursorStart;
			oXL.Cells[i, CusorX++] = "S365Switch";
			oXL.Cells[i, CusorX++] = one.Ptsa.S365SwitchGate;
			// The last row holds only one pair, but the border below still covers four columns.
			ix = i;

			//设置样式
			rx = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart + 3]];
			rx.EntireColumn.AutoFit();
			rx.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
			rx.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

			//设置标题栏格式
			rg = s.Range[s.Cells[CursorY, CursorStart], s.Cells[ix, CursorStart]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;

			rg = s.Range[s.Cells[CursorY, CursorStart+2], s.Cells[ix, CursorStart + 2]];
			rg.Font.Bold = true;
			rg.Font.Color = MyColor;




			bool result = true;

			try
			{
				// Turning alerts off suppresses Excel's prompts, such as the overwrite
				// confirmation, so an existing file with the same name is replaced without a
				// dialog.
				oXL.DisplayAlerts = false;
				s.SaveAs(NativePathName, System.Reflection.Missing.Value, System.Reflection.Missing.Value,
					System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value,
					Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, 
					System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);

			}
			catch
			{
				// Every exception from SaveAs gets the same warning, which asks the user to check
				// whether the file is in use, shown over the main window.
				MessageBox.Show(Application.Current.MainWindow, "检查文件" + filename + "是否被占用", "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
        result = false;
      }

			// Close(false) discards the in-memory workbook without a second save before Excel is
			// asked to quit.
			workbook.Close(false, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
			workbooks.Close();
			oXL.Quit();

			return result;
		}
	}
}
