/*
 * Builds an Excel workbook through COM interop from one pH/ORP measurement record and saves it as
 * an .xlsx file in the application's base directory. The sheet holds a "system" block with the
 * device's identity and versions, then a "Data" block with one row per sample. The full path is
 * stored in NativePathName before saving, so other members can read it afterwards. Returns true
 * when the save succeeds, or false after showing a warning dialog.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using torsaTix.Core;
using Excel = Microsoft.Office.Interop.Excel;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// 保存Excel
        /// </summary>
        public bool ExcelpHModelMeasureDataSave(CsvpHModelMeasureData one)
        {
            // For example, ProductId "P1", SN "S2" and MAC "M3" give "P1_S2_M3_Parameter.xlsx".
            // This bare name is used only in the failure message.
            string excelName = $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx";

            // Same name as excelName, rooted at the executable's directory; SaveAs writes here.
            NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx");

            
            // A hidden Excel instance is started on each call and shut down by Quit at the end.
            var excel = new Excel.Application();
            excel.Visible = false;
            object oMissing = System.Reflection.Missing.Value;
            Excel.Workbooks books = excel.Workbooks;
            Excel.Workbook book = books.Add(oMissing);
            // Worksheet indexes are 1-based, so this is the first sheet of the new workbook.
            Excel.Worksheet sheet = book.Worksheets[1];
            sheet.Name = "参数";
            var red = Color.IndianBlue;
            var yellow = Color.OragneYellow;
            int column = 1;
            int offset, rows, rowf;
            var rowCount = 1;
            // Cell rows and columns are 1-based. Application.Cells addresses the active sheet,
            // which is the new sheet.
            excel.Cells[rowCount, 1] = "system";
            var headRange = sheet.Range[sheet.Cells[rowCount, 1], sheet.Cells[rowCount, 1]];
            headRange.Cells.Interior.Color = yellow;
            headRange.EntireColumn.AutoFit();
            rowCount++;

            // rows and rowf mark the first and last row of a block so it can be styled as one
            // range. offset restarts at column for each row and steps right after each cell.
            offset = column;
            rows = rowCount;
            excel.Cells[rowCount, offset++] = "PN";
            excel.Cells[rowCount, offset++] = one.PN.ToString();
            excel.Cells[rowCount, offset++] = "SN";
            excel.Cells[rowCount, offset++] = one.SN;
            rowCount++;
            offset = column;
            excel.Cells[rowCount, offset++] = "Mac";
            excel.Cells[rowCount, offset++] = one.MAC;
            rowCount++;
            offset = column;
            excel.Cells[rowCount, offset++] = "time";
            excel.Cells[rowCount, offset++] = one.time;
            rowCount++;
            offset = column;
            excel.Cells[rowCount, offset++] = "HardV";
            excel.Cells[rowCount, offset++] = one.SysHardVersion;
            excel.Cells[rowCount, offset++] = "SoftV";
            excel.Cells[rowCount, offset++] = one.SysSoftVersion;
            rowf = rowCount;
            // Here rows is 2 and rowf is 5, so the range is A2:D5, the four label/value columns of
            // the system block.
            var dataRange = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf, column+3]];
            dataRange.EntireColumn.AutoFit();
            dataRange.Borders.LineStyle = Excel.XlLineStyle.xlContinuous; //四个边框
            dataRange.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft; //水平左对齐     
            // Columns A and C hold the labels, so only they are made bold and red.
            var rangeKey = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf, column]];
            rangeKey.Font.Bold = true;
            rangeKey.Font.Color = red;
            var rangeKey1 = sheet.Range[sheet.Cells[rows, column+2], sheet.Cells[rowf, column+2]];
            rangeKey1.Font.Bold = true;
            rangeKey1.Font.Color = red;
            rowCount++;
            // The Data heading lands on row 6, one row below the system block.
            excel.Cells[rowCount, 1] = "Data";
            headRange = sheet.Range[sheet.Cells[rowCount, 1], sheet.Cells[rowCount, 1]];
            headRange.Cells.Interior.Color = yellow;
            headRange.EntireColumn.AutoFit();
            rowCount++;
            offset = column;
            // The column headers go on row 7. rows keeps this value until the table is styled at
            // the end.
            rows = rowCount;
            excel.Cells[rowCount, offset++] = "Num";
            excel.Cells[rowCount, offset++] = "pHValue";
            excel.Cells[rowCount, offset++] = "pHVoltage";
            excel.Cells[rowCount, offset++] = "OrpValue";
            excel.Cells[rowCount, offset++] = "OrpVoltage";
            excel.Cells[rowCount, offset++] = "Temp100Res";
            excel.Cells[rowCount, offset++] = "TempC";
            rowf = rowCount;
            var dataRange1 = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf, column+6]];
            dataRange1.EntireColumn.AutoFit();
            dataRange1.Borders.LineStyle = Excel.XlLineStyle.xlContinuous; //四个边框
            dataRange1.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft; //水平左对齐     
            // These ranges span only the header row, since rows equals rowf, so only the headers
            // in columns 1, 3 and 5 are styled at this point.
            var rangeKey1_1 = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf, column]];
            rangeKey1_1.Font.Bold = true;
            rangeKey1_1.Font.Color = red;
            var rangeKey1_2 = sheet.Range[sheet.Cells[rows, column+2], sheet.Cells[rowf, column+2]]; 
            rangeKey1_2.Font.Bold = true;
            rangeKey1_2.Font.Color = red;
            var rangeKey1_4 = sheet.Range[sheet.Cells[rows, column+4], sheet.Cells[rowf, column+4]]; 
            rangeKey1_4.Font.Bold = true;
            rangeKey1_4.Font.Color = red;
            // Every array on one must hold at least DataNum entries. With DataNum 0, only the
            // header row is written.
            for (int i = 0; i < one.DataNum; i++)
            {
                rowCount++;
                offset = column;                
                excel.Cells[rowCount, offset++] = i + 1;
                // "F4" writes fixed four-decimal text in the current culture, so 7.0 becomes
                // "7.0000". Each value is stored as a string.
                excel.Cells[rowCount, offset++] = one.pHValue[i].ToString("F4");
                excel.Cells[rowCount, offset++] = one.pHVoltage[i].ToString("F4");
                excel.Cells[rowCount, offset++] = one.OrpValue[i].ToString("F4");
                excel.Cells[rowCount, offset++] = one.OrpVoltage[i].ToString("F4");
                excel.Cells[rowCount, offset++] = one.Temp100Res[i].ToString("F4");
                excel.Cells[rowCount, offset++] = one.TempC[i].ToString("F4");
            }
            rowf = rowCount;
            // rows still points at the header row 7, so the range covers A7:G(7+DataNum).
            var dataRange2 = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf, column+6]];
            dataRange2.EntireColumn.AutoFit();
            dataRange2.Borders.LineStyle = Excel.XlLineStyle.xlContinuous; //四个边框
            dataRange2.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft; //水平左对齐     
            // This styles all the header cells from column 2 to 7. The range below bolds the whole
            // Num column.
            var rangeKey2_ = sheet.Range[sheet.Cells[rows, column+1], sheet.Cells[rows, column+6]];
            rangeKey2_.Font.Bold = true;
            rangeKey2_.Font.Color = red;
            var rangeKey2_1 = sheet.Range[sheet.Cells[rows, column], sheet.Cells[rowf,column]];
            rangeKey2_1.Font.Bold = true;
            rangeKey2_1.Font.Color = red;
            var ret = true;
        
            try
            {
                // Suppresses Excel's prompts, such as the confirmation to replace an existing
                // file, so SaveAs does not block on a hidden dialog.
                excel.DisplayAlerts = false;
                book.SaveAs(NativePathName, oMissing, oMissing, oMissing, oMissing, oMissing, Excel.XlSaveAsAccessMode.xlNoChange, oMissing, oMissing, oMissing, Type.Missing, Type.Missing);
            }
            catch
            {
                // Any SaveAs failure ends here. The message asks the user to check whether the
                // file is in use.
                MessageBox.Show(Application.Current.MainWindow, $"检查文件{excelName}是否被占用", "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
                ret = false;
            }
            // The workbook is closed without saving further changes, whether or not SaveAs
            // succeeded.
            book.Close(false, oMissing, oMissing);
            books.Close();

            excel.Quit();
            return ret;
        }
    }
}
