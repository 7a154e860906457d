/*
 * Writes the parameters of one SP350 device, taken from a CsvSP350Para record, into a new Excel
 * workbook and saves it as an .xlsx file in the application's base directory. ExcelSP350ParaSave
 * starts a hidden Excel instance and fills the active sheet from top to bottom in labelled blocks.
 * Each block gets the same border, alignment and bold-label formatting; then the method saves,
 * closes the workbook and quits Excel. A single row counter carries the position from block to
 * block, and the column counter k is reset to the first column at the start of each row. The
 * method sets the NativePathName property to the target path and returns whether the save
 * succeeded.
 */
using System;
using System.IO;
using System.Windows;

using Microsoft.Office.Interop.Excel;
using torsaTix.Core;
using Application = Microsoft.Office.Interop.Excel.Application;
using MessageBox = System.Windows.MessageBox;
using Range = Microsoft.Office.Interop.Excel.Range;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Returns true when SaveAs completes and false when it throws; in both cases the workbook
        /// is then closed without saving and Excel is told to quit. Exceptions raised while cells
        /// are being filled, before the try block, go to the caller instead.
        /// </summary>
        public bool ExcelSP350ParaSave(CsvSP350Para one)
        {

            // Built from the product id, serial number and MAC, e.g. ProductId 7, SN "A1" and MAC
            // "M" give "7_A1_M_Parameter.xlsx"; this short name only appears in the failure
            // warning.
            var filename = $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx";

            // The full path sits in the base directory, so exporting the same device again targets
            // the same file.
            NativePathName = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory,
                $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx");
            // Excel is driven through COM while hidden, so no window appears during the export.
            var app = new Application
            {
                Visible = false
            };
            // Missing.Value fills the optional COM parameters that are left at Excel's defaults.
            var mMissValue = System.Reflection.Missing.Value;
            var workbooks = app.Workbooks;
            var workbook = workbooks.Add(mMissValue);
            // This is the new workbook's active sheet; app.Cells writes to the active sheet, so
            // those writes land on this same sheet that the ranges below format.
            Worksheet sheet = workbook.ActiveSheet;
            // Label cells use modelcolor for their font, and section title cells use titlecolor as
            // their fill.
            var modelcolor = Color.IndianBlue;
            var titlecolor = Color.OragneYellow;
            const int startColunm = 1;
            int k, startRow, endRow;
            // row advances after each data row, with an extra step between blocks that leaves one
            // empty row; startRow and endRow mark the block currently being formatted.
            int row = 1;
            
            // Row 1 holds the "system" title cell with a filled background.
            app.Cells[1, 1] = "system";
            Range temp = sheet.Range[sheet.Cells[row, 1], sheet.Cells[row, 1]];
            temp.Cells.Interior.Color = titlecolor;
            temp.EntireColumn.AutoFit();
            row++;

            k = startColunm;
            // System block, rows 2 to 6: label/value pairs in columns 1-2 and 3-4, with the time
            // row using only the first pair.
            startRow = row;
            app.Cells[row, k++] = "PN";
            app.Cells[row, k++] = one.PN.ToString();
            app.Cells[row, k++] = "SN";
            app.Cells[row, k++] = one.SN;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "Mac";
            app.Cells[row, k++] = one.MAC;
            app.Cells[row, k++] = "DevName";
            app.Cells[row, k++] = one.SysDeviceName;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "time";
            app.Cells[row, k++] = one.time;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "HardV";
            app.Cells[row, k++] = one.SysHardVersion;
            app.Cells[row, k++] = "SoftV";
            app.Cells[row, k++] = one.SysSoftVersion;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "ScrTime";
            // Times get an "S" suffix, e.g. 30 becomes "30S".
            app.Cells[row, k++] = (one.ScreenOffTime).ToString() + "S";
            app.Cells[row, k++] = "PowTime";
            app.Cells[row, k++] = (one.PowerOffTime).ToString() + "S";
            endRow = row;
            // Borders and left alignment cover the whole block, columns 1 to 4, including the
            // empty cells of the time row.
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm + 3]];
            temp.EntireColumn.AutoFit();
            temp.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            temp.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

            // Columns 1 and 3 hold the labels, so both are bolded and coloured.
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            temp = sheet.Range[sheet.Cells[startRow, startColunm + 2], sheet.Cells[endRow, startColunm + 2]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;
            row++;
            // Row 7 is the "PTSA" section title, filled like row 1.
            app.Cells[row, 1] = "PTSA";
            temp = sheet.Range[sheet.Cells[row, 1], sheet.Cells[row, 1]];
            temp.Cells.Interior.Color = titlecolor;
            temp.EntireColumn.AutoFit();
            row++;

            k = startColunm;
            startRow = row;
            // Row 8 holds three label/value pairs across six columns; values are formatted with
            // four decimals, e.g. 0.5 becomes "0.5000".
            app.Cells[row, k++] = "f1";
            app.Cells[row, k++] = one.Ptsa.f1.ToString("F4");
            app.Cells[row, k++] = "t1";
            app.Cells[row, k++] = one.Ptsa.t1.ToString("F4");
            app.Cells[row, k++] = "t2";
            app.Cells[row, k++] = one.Ptsa.t2.ToString("F4");
            endRow = row;

            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm + 5]];
            temp.EntireColumn.AutoFit();
            temp.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            temp.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            temp = sheet.Range[sheet.Cells[startRow, startColunm + 2], sheet.Cells[endRow, startColunm + 2]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;


            // The third label sits in column 5, which needs a third bold range.
            temp = sheet.Range[sheet.Cells[startRow, startColunm + 4], sheet.Cells[endRow, startColunm + 4]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;
            row++;
            // The second increment leaves row 9 empty before the next table.
            row++;
            k = startColunm;

            startRow = row;
            // Table at rows 10 to 14: an empty corner cell followed by the Current, DI and AD
            // headings, then one row each for t365, s365, t420 and s420.
            app.Cells[row, k++] = "";
            app.Cells[row, k++] = "Current";
            app.Cells[row, k++] = "DI";
            app.Cells[row, k++] = "AD";
            row++;

            k = startColunm;
            app.Cells[row, k++] = "t365";
            app.Cells[row, k++] = one.Ptsa.cT365;
            app.Cells[row, k++] = one.Ptsa.t365Di;
            app.Cells[row, k++] = one.Ptsa.t365d;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "s365";
            app.Cells[row, k++] = one.Ptsa.cS365;
            app.Cells[row, k++] = one.Ptsa.s365Di;
            app.Cells[row, k++] = one.Ptsa.s365d;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "t420";
            app.Cells[row, k++] = one.Ptsa.cT420;
            app.Cells[row, k++] = one.Ptsa.t420Di;
            app.Cells[row, k++] = one.Ptsa.t420d;
            row++;
            k = startColunm;
            app.Cells[row, k++] = "s420";
            app.Cells[row, k++] = one.Ptsa.cS420;
            app.Cells[row, k++] = one.Ptsa.s420Di;
            app.Cells[row, k++] = one.Ptsa.s420d;
            endRow = row;
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm + 3]];
            temp.EntireColumn.AutoFit();
            temp.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            temp.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;

            // This bolds the heading row from column 2 onward; the row labels in column 1 are
            // bolded in the next step.
            temp = sheet.Range[sheet.Cells[startRow, startColunm + 1], sheet.Cells[startRow, startColunm + 4]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            row++;
            row++;


            k = startColunm;
            startRow = row;
            // Settings block at rows 16 to 20 in the same two-pair layout; the S365Switch row has
            // only one pair.
            app.Cells[row, k++] = "Solution";
            app.Cells[row, k++] = one.Ptsa.Solution;
            app.Cells[row, k++] = "CalInfo";
            app.Cells[row, k++] = one.Ptsa.PtsaCalInfo;
            row++;

            k = startColunm;
            app.Cells[row, k++] = "Min";
            app.Cells[row, k++] = one.Ptsa.MinRange;
            app.Cells[row, k++] = "Max";
            app.Cells[row, k++] = one.Ptsa.MaxRange;
            row++;

            k = startColunm;
            app.Cells[row, k++] = "ColorTh";
            // The thresholds are formatted with four decimals, like the f1, t1 and t2 values.
            app.Cells[row, k++] = one.Ptsa.ColorThreshold.ToString("F4");
            app.Cells[row, k++] = "TurbTH";
            app.Cells[row, k++] = one.Ptsa.TurbThreshold.ToString("F4");
            row++;

            k = startColunm;
            app.Cells[row, k++] = "PName";
            app.Cells[row, k++] = one.Ptsa.SName;
            app.Cells[row, k++] = "Factor";
            app.Cells[row, k++] = one.Ptsa.Ratio;
            row++;

            k = startColunm;
            app.Cells[row, k++] = "S365Switch";
            app.Cells[row, k++] = one.Ptsa.S365SwitchGate;
            endRow = row;


            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm + 3]];
            temp.EntireColumn.AutoFit();
            temp.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            temp.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
           
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            temp = sheet.Range[sheet.Cells[startRow, startColunm + 2], sheet.Cells[endRow, startColunm + 2]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;
            row++;
            row++;

            k = startColunm;
            startRow = row;
            // Two-column list at rows 22 to 37: eight originScmp entries followed by eight
            // gainIndexV entries, indexes 0 to 7 each. Both arrays need at least eight elements,
            // or an IndexOutOfRangeException is thrown here.
            app.Cells[row, k++] = "originScmp0";
            app.Cells[row, k++] = one.Ptsa2.originScmp[0];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp1";
            app.Cells[row, k++] = one.Ptsa2.originScmp[1];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp2";
            app.Cells[row, k++] = one.Ptsa2.originScmp[2];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp3";
            app.Cells[row, k++] = one.Ptsa2.originScmp[3];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp4";
            app.Cells[row, k++] = one.Ptsa2.originScmp[4];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp5";
            app.Cells[row, k++] = one.Ptsa2.originScmp[5];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp6";
            app.Cells[row, k++] = one.Ptsa2.originScmp[6];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "originScmp7";
            app.Cells[row, k++] = one.Ptsa2.originScmp[7];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV0";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[0];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV1";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[1];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV2";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[2];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV3";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[3];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV4";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[4];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV5";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[5];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV6";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[6];
            row++;
            k = startColunm;
            app.Cells[row, k++] = "gainIndexV7";
            app.Cells[row, k++] = one.Ptsa2.gainIndexV[7];

            endRow = row;
            // Borders cover only columns 1 and 2, matching the width of the list.
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm + 1]];
            temp.EntireColumn.AutoFit();
            temp.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            temp.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            
            temp = sheet.Range[sheet.Cells[startRow, startColunm], sheet.Cells[endRow, startColunm]];
            temp.Font.Bold = true;
            temp.Font.Color = modelcolor;

            bool bSavedWasSuccess = true;
            try
            {
                // Save the worksheet to a file
                app.DisplayAlerts = false;
                // With DisplayAlerts turned off just before, an existing file at this path is
                // replaced without a prompt; xlNoChange leaves the access mode as it is.
                sheet.SaveAs(NativePathName, mMissValue, mMissValue, mMissValue,
                    mMissValue, mMissValue, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange,
                    mMissValue, mMissValue, mMissValue);
            }
            catch
            {
                // A failed save, for example when the file is held open elsewhere, shows a warning
                // that names the file over the main window and makes the method return false.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "检查文件" + filename + "是否被占用", "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
                bSavedWasSuccess = false;
            }
            // The workbook is closed without saving again, because SaveAs has already written the
            // file or has failed; then the workbook collection is closed and Excel is told to
            // quit.
            workbook.Close(false, mMissValue, mMissValue);
            workbooks.Close();
            app.Quit();
            
            return bSavedWasSuccess;
        }
    }
}
