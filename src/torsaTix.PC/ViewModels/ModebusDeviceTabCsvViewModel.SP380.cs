/*
 * Builds an Excel parameter sheet for one CsvSP380Para record through Office COM interop, saves it
 * as an .xlsx file in the application's base directory, and reports whether the save worked. The
 * single method starts a hidden Excel instance and fills one worksheet from top to bottom with a
 * running row counter. It formats each block right after writing it, using the block's remembered
 * first and last rows. Sections come in a fixed order: system info, PTSA values and tables, the
 * Ptsa2 arrays, then Flcn values and a three-row range table. Excel is closed after the save
 * attempt, whether the save succeeded or failed.
 */
using System;
using torsaTix.Core;
using System.IO;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;
using System.Reflection;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Cells are addressed as [row, column], starting at 1. xstart1 is the running row and
        /// ystart1 the running column, reset to indx1 (1) at each row. xstart and yend mark the
        /// first and last rows of the block being formatted. Returns false only when SaveAs throws.
        /// An exception earlier in the method propagates to the caller.
        /// </summary>
        public bool ExcelSP380ParaSave(CsvSP380Para one)
        {
            // fileName is only used in the warning message. The path below rebuilds the same
            // string, e.g. ProductId "P1", SN "7", MAC "AB" gives "P1_7_AB_Parameter.xlsx".
            String fileName = String.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC);
            var rootPath = AppDomain.CurrentDomain.BaseDirectory;
            // NativePathName is not a local, so the last path written here outlives this call.
            NativePathName = Path.Combine(rootPath, String.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC));
            // Needs Excel installed, because the interop classes drive a real Excel process.
            var excel = new Microsoft.Office.Interop.Excel.Application(); // 打开EXCEL应用
            excel.Visible = false;  // 设置EXCEL应用不可见，在后台操作
            
            Missing missing = Missing.Value;  //表示使用默认设置，参数不作任何解释
            Workbooks wbs = excel.Workbooks;
            // Adds one workbook from the default template. Only its active sheet is written.
            Workbook wb = wbs.Add(missing);
            
            // excel.Cells below resolves to the active sheet of the active workbook, which is ws
            // here. Writing through excel.Cells and formatting through ws.Range therefore hit the
            // same sheet, as long as this new workbook stays active.
            Microsoft.Office.Interop.Excel.Worksheet ws = wb.ActiveSheet; // 获取ExcelWorkbook的ActiveSheet
            // colorText colours label cells and colorStyle fills section title cells.
            ulong colorText = torsaTix.Core.Color.IndianBlue;
            ulong colorStyle = torsaTix.Core.Color.OragneYellow;
            

            int indx1 = 1;
            int xstart;
            int ystart1;
            int xstart1 = 1;
            int yend;
            // Row 1 holds the first section title in a single filled cell. The data block starts
            // on the next row.
            excel.Cells[1, 1] = "system";

            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].Interior.Color = colorStyle;
            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].EntireColumn.AutoFit();
            xstart1++;

            // Remember row 2 as the block start. This block runs to row 6 with label/value pairs
            // in columns 1-4.
            ystart1 = indx1; xstart = xstart1;
            excel.Cells[xstart1, ystart1++] = "PN";
            excel.Cells[xstart1, ystart1++] = one.PN.ToString();
            excel.Cells[xstart1, ystart1++] = "SN";
            excel.Cells[xstart1, ystart1++] = one.SN;
            xstart1++;


            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "Mac";
            excel.Cells[xstart1, ystart1++] = one.MAC;
            excel.Cells[xstart1, ystart1++] = "DevName";
            excel.Cells[xstart1, ystart1++] = one.SysDeviceName;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "time";
            excel.Cells[xstart1, ystart1++] = one.time;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "HardV";
            excel.Cells[xstart1, ystart1++] = one.SysHardVersion;
            excel.Cells[xstart1, ystart1++] = "SoftV";
            excel.Cells[xstart1, ystart1++] = one.SysSoftVersion;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "ScrTime";
            // Appending "S" makes the cell text, e.g. 30 becomes "30S", so Excel will not treat it
            // as a number.
            excel.Cells[xstart1, ystart1++] = one.ScreenOffTime.ToString()+"S";
            excel.Cells[xstart1, ystart1++] = "PowTime";
            excel.Cells[xstart1, ystart1++] = one.PowerOffTime.ToString() + "S";


            // The last row of a block is not followed by xstart1++, so yend equals the block's
            // final row (6 here).
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].EntireColumn.AutoFit(); //自动调整列宽、行高
            //给一定范围的字符加边框   
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].Borders.LineStyle = XlLineStyle.xlContinuous;
            //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            // Only the label columns 1 and 3 get bold coloured text. Value columns 2 and 4 keep
            // the default font.
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ yend, 3]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ yend, 3]].Font.Color = colorText;
            // Step to row 7 for the PTSA title, with no blank row before it.
            xstart1++;

            excel.Cells[xstart1, 1] = "PTSA";
            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].Interior.Color = colorStyle;
            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].EntireColumn.AutoFit();
            xstart1++;
            ystart1 = indx1;
            xstart = xstart1;
            excel.Cells[xstart1, ystart1++] = "f1";
            // "F4" writes four decimals as text, e.g. 0.12345 becomes "0.1235". The decimal
            // separator follows the current culture.
            excel.Cells[xstart1, ystart1++] = one.Ptsa.f1.ToString("F4");
            excel.Cells[xstart1, ystart1++] = "t1";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t1.ToString("F4");
            excel.Cells[xstart1, ystart1++] = "t2";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t2.ToString("F4");
            yend = xstart1;
            // This block is the single row 8 with three pairs, so the range spans indx1+5 = 6
            // columns. Styling only row xstart covers the whole block.
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+5]].EntireColumn.AutoFit();//自动调整列宽、行高
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+5]].Borders.LineStyle = XlLineStyle.xlContinuous; //给一定范围的字符加边框  //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+5]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ xstart, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ xstart, 1]].Font.Color = colorText;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ xstart, 3]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ xstart, 3]].Font.Color = colorText;
            ws.Range[ws.Cells[ xstart, 5], ws.Cells[ xstart, 5]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 5], ws.Cells[ xstart, 5]].Font.Color = colorText;
            xstart1++;

            // The second increment leaves row 9 empty, and the table header starts at row 10.
            xstart1++;
            ystart1 = indx1; xstart = xstart1;
            // The empty top-left cell leaves column 1 for row labels under the Current, DI and AD
            // headers.
            excel.Cells[xstart1, ystart1++] = "";
            excel.Cells[xstart1, ystart1++] = "Current";
            excel.Cells[xstart1, ystart1++] = "DI";
            excel.Cells[xstart1, ystart1++] = "AD";
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "t365";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.cT365;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t365Di;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t365d;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "s365";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.cS365;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.s365Di;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.s365d;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "t420";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.cT420;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t420Di;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.t420d;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "s420";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.cS420;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.s420Di;
            excel.Cells[xstart1, ystart1++] = one.Ptsa.s420d;
            // yend is 14 here: header row 10 plus the four rows t365, s365, t420 and s420.
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].EntireColumn.AutoFit();//自动调整列宽、行高
            //给一定范围的字符加边框   //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].Borders.LineStyle = XlLineStyle.xlContinuous;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            // The header row and the label column are both bold and coloured, so both axes of the
            // table read as labels.
            ws.Range[ws.Cells[ xstart, 2], ws.Cells[ xstart, 5]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 2], ws.Cells[ xstart, 5]].Font.Color = colorText;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            xstart1++;

            // Row 15 stays blank, and the Solution block occupies rows 16-20.
            xstart1++;
            ystart1 = indx1; xstart = xstart1;
            excel.Cells[xstart1, ystart1++] = "Solution";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.Solution;
            excel.Cells[xstart1, ystart1++] = "CalInfo";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.PtsaCalInfo;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "Min";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.MinRange;
            excel.Cells[xstart1, ystart1++] = "Max";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.MaxRange;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "ColorTh";
            // Thresholds use the same four-decimal text formatting as the f1/t1/t2 values.
            excel.Cells[xstart1, ystart1++] = one.Ptsa.ColorThreshold.ToString("F4");
            excel.Cells[xstart1, ystart1++] = "TurbTH";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.TurbThreshold.ToString("F4");
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "PName";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.SName;
            excel.Cells[xstart1, ystart1++] = "Factor";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.Ratio;
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "S365Switch";
            excel.Cells[xstart1, ystart1++] = one.Ptsa.S365SwitchGate;
            // The last row has a single pair, so columns 3-4 of row 20 are bordered but empty.
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].EntireColumn.AutoFit();//自动调整列宽、行高
            //给一定范围的字符加边框   //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].Borders.LineStyle = XlLineStyle.xlContinuous;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ yend, 3]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ yend, 3]].Font.Color = colorText;
            xstart1++;

            // Row 21 stays blank. The Ptsa2 arrays fill rows 22-37, one element per row.
            xstart1++;

            ystart1 = indx1; xstart = xstart1;
            excel.Cells[xstart1, ystart1++] = "originScmp0";
            // originScmp and gainIndexV must each have at least 8 elements. A shorter array throws
            // IndexOutOfRangeException here, before the save's try block, so the caller gets the
            // exception instead of a false result.
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[0];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp1";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[1];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp2";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[2];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp3";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[3];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp4";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[4];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp5";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[5];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp6";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[6];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "originScmp7";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.originScmp[7];
            xstart1++;

            ystart1 = indx1;
            // gainIndexV values fill rows 30-37, directly after the eight originScmp rows.
            excel.Cells[xstart1, ystart1++] = "gainIndexV0";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[0];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV1";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[1];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV2";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[2];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV3";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[3];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV4";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[4];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV5";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[5];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV6";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[6];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "gainIndexV7";
            excel.Cells[xstart1, ystart1++] = one.Ptsa2.gainIndexV[7];

            // yend is 37. One border and alignment pass covers both arrays as a single block.
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+3]].EntireColumn.AutoFit();//自动调整列宽、行高
            //给一定范围的字符加边框   //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+3]].Borders.LineStyle = XlLineStyle.xlContinuous;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, indx1+3]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            // Step to row 38 for the Flcn title.
            xstart1++;

            excel.Cells[xstart1, 1] = "Flcn";
            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].Interior.Color = colorStyle;
            ws.Range[ws.Cells[ xstart1, 1], ws.Cells[ xstart1, 1]].EntireColumn.AutoFit();
            xstart1++;

            xstart = xstart1; ystart1 = indx1;
            // Row 39 holds the Flcn name and factor pair.
            excel.Cells[xstart1, ystart1++] = "Name";
            excel.Cells[xstart1, ystart1++] = one.Flcn.SName;
            excel.Cells[xstart1, ystart1++] = "Factor";
            excel.Cells[xstart1, ystart1++] = one.Flcn.Ratio;
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].EntireColumn.AutoFit();//自动调整列宽、行高
            //给一定范围的字符加边框   //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].Borders.LineStyle = XlLineStyle.xlContinuous;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 4 ]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            // Column 3 is styled only on row xstart, which is also yend, so it covers the one
            // label "Factor".
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ xstart, 3]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 3], ws.Cells[ xstart, 3]].Font.Color = colorText;


            xstart1++;
            // 0: Low; 1: Mid; 2: High
            xstart1++;
            xstart = xstart1;  ystart1 = indx1;
            // The header spans eight columns. Array index 0, 1 and 2 feed the Low, Mid and High
            // rows, so ChangeLimit, Slope, Offset, cS470 and s470Di need at least 3 elements each.
            excel.Cells[xstart1, ystart1++] = "";
            excel.Cells[xstart1, ystart1++] = "ChLimit";
            excel.Cells[xstart1, ystart1++] = "ACurLow";
            excel.Cells[xstart1, ystart1++] = "ACurHigh";
            excel.Cells[xstart1, ystart1++] = "slope";
            excel.Cells[xstart1, ystart1++] = "Offset";
            excel.Cells[xstart1, ystart1++] = "Cur";
            excel.Cells[xstart1, ystart1++] = "DI";

            xstart1++;  ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "Low";
            excel.Cells[xstart1, ystart1++] = one.Flcn.ChangeLimit[0];
            // Each range row takes its min and max from separately named fields rather than from
            // an array.
            excel.Cells[xstart1, ystart1++] = one.Flcn.LowAutoCurrentMin;
            excel.Cells[xstart1, ystart1++] = one.Flcn.LowAutoCurrentMax;
            excel.Cells[xstart1, ystart1++] = one.Flcn.Slope[0];
            excel.Cells[xstart1, ystart1++] = one.Flcn.Offset[0];
            excel.Cells[xstart1, ystart1++] = one.Flcn.cS470[0];
            excel.Cells[xstart1, ystart1++] = one.Flcn.s470Di[0];
            xstart1++;
            
            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "Mid";
            excel.Cells[xstart1, ystart1++] = one.Flcn.ChangeLimit[1];
            excel.Cells[xstart1, ystart1++] = one.Flcn.MidAutoCurrentMin;
            excel.Cells[xstart1, ystart1++] = one.Flcn.MidAutoCurrentMax;
            excel.Cells[xstart1, ystart1++] = one.Flcn.Slope[1];
            excel.Cells[xstart1, ystart1++] = one.Flcn.Offset[1];
            excel.Cells[xstart1, ystart1++] = one.Flcn.cS470[1];
            excel.Cells[xstart1, ystart1++] = one.Flcn.s470Di[1];
            xstart1++;

            ystart1 = indx1;
            excel.Cells[xstart1, ystart1++] = "High";
            excel.Cells[xstart1, ystart1++] = one.Flcn.ChangeLimit[2];
            excel.Cells[xstart1, ystart1++] = one.Flcn.HighAutoCurrentMin;
            excel.Cells[xstart1, ystart1++] = one.Flcn.HighAutoCurrentMax;
            excel.Cells[xstart1, ystart1++] = one.Flcn.Slope[2];
            excel.Cells[xstart1, ystart1++] = one.Flcn.Offset[2];
            excel.Cells[xstart1, ystart1++] = one.Flcn.cS470[2];
            excel.Cells[xstart1, ystart1++] = one.Flcn.s470Di[2];
            // yend is 44, the last row written on the sheet.
            yend = xstart1;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 8]].EntireColumn.AutoFit();//自动调整列宽、行高
            //给一定范围的字符加边框   //一定单元格内容设置成水平左对齐
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 8]].Borders.LineStyle = XlLineStyle.xlContinuous;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 8]].HorizontalAlignment = XlHAlign.xlHAlignLeft;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ yend, 1]].Font.Color = colorText;
            // The header row is styled across all eight columns. Together with column 1 above,
            // this marks both table axes.
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ xstart, 8]].Font.Bold = true;
            ws.Range[ws.Cells[ xstart, 1], ws.Cells[ xstart, 8]].Font.Color = colorText;


            // isSucc becomes false only if SaveAs throws. That is the value returned.
            bool isSucc = true;
            try
            {
                // With alerts off, Excel shows no prompts, so an existing file with the same name
                // is overwritten without asking. Otherwise the hidden instance could wait on a
                // dialog that nobody can see.
                excel.DisplayAlerts = false;
                // All options except the access mode are left at Excel's defaults.
                ws.SaveAs(NativePathName, missing, missing, missing, missing, missing, XlSaveAsAccessMode.xlNoChange, missing, missing, missing);
            }
            catch 
            {
                // Any exception lands here. The message asks the user to check whether the file is
                // in use, with the main window as the dialog's owner, and blocks until OK is
                // pressed.
                MessageBox.Show(System.Windows.Application.Current.MainWindow, "检查文件" + fileName + "是否被占用", "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
                isSucc = false;
            }

            
            // The workbook is closed without saving, since the save has already been attempted.
            // Closing the workbook, then the collection, and only then quitting lets the Excel
            // instance exit.
            wb.Close(false, Type.Missing, Type.Missing);
            wbs.Close();
            excel.Quit();
            
            // true means SaveAs finished without an exception and the file is at NativePathName.
            return isSucc;
        }

	}
}
