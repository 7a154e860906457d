/*
 * Writes one SP400 parameter record into a new Excel workbook through Office interop and saves it
 * as an .xlsx file beside the application. The single method starts a hidden Excel instance and
 * fills one worksheet from top to bottom in titled groups for system, PTSA, COND and Temp values.
 * It borders and colours each group as it goes, then saves the file and shuts Excel down. Rows
 * advance only by fixed increments, so the layout is the same for every record; only the COND
 * array rows vary in width. The full output path is also left in NativePathName for other members
 * of this partial class to read.
 */
using System;
using System.Reflection;
using System.Windows;
using torsaTix.Core;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// 保存本地数据到  Excel文件
        /// </summary>
        public bool ExcelSP400ParaSave(CsvSP400Para one)
        {
            //保存文件名
            string excelFileName = string.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC);
            // The file goes into the application's base directory with the name
            // ProductId_SN_MAC_Parameter.xlsx, so ProductId "P1", SN "123" and MAC "AB" give
            // "P1_123_AB_Parameter.xlsx". SN and MAC are inserted unchanged. excelFileName holds
            // the same name without the directory and is used only in the failure message.
            NativePathName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                string.Format("{0}_{1}_{2}_Parameter.xlsx", ProductId, one.SN, one.MAC));

            //-------------------------
            //正式开始保存
            //-------------------------
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            // Excel runs without a window; the instance lives until Quit in the finally block at
            // the end of the save.
            xlApp.Visible = false;
            // Missing.Value stands for every optional COM argument left at Excel's default in Add,
            // SaveAs and Close.
            object missing = Missing.Value;
            Microsoft.Office.Interop.Excel.Workbooks workbooks = xlApp.Workbooks;
            // Adding a workbook makes it the active one, which is why the later xlApp.Cells writes
            // land on the same sheet that worksheet.Range formats.
            Microsoft.Office.Interop.Excel.Workbook workbook = workbooks.Add(missing);
            Microsoft.Office.Interop.Excel.Worksheet worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.ActiveSheet;
            // Colours come from the project's Color constants as ulong values; blue is used for
            // bold label text and red for the fill behind each group title cell.
            ulong blue = Color.IndianBlue;
            ulong red = Color.OragneYellow;
            // Every data row starts writing in this column, and all formatting ranges are measured
            // as offsets from it, so changing it moves data and formatting together.
            int dataColumnIndex = 1;  //数据起始列索引
            // Holds the first row of the block being written so that the block's border and bold
            // ranges can span from it down to the current row.
            int startRowIndex;   //数据中断行号

            // Single forward-only cursor for the whole sheet; each new row is preceded by
            // rowIndex++, and blank spacer rows come from rowIndex += 2.
            int rowIndex = 1;   //当前行索引
            //===============参数数据组========================
            xlApp.Cells[rowIndex, 1] = "system";
            // A one-cell range around the group title, used only to fill it with the title colour
            // and size its column.
            Microsoft.Office.Interop.Excel.Range subTitleRange1 = worksheet.Range[worksheet.Cells[rowIndex, 1], worksheet.Cells[rowIndex, 1]];
            subTitleRange1.Cells.Interior.Color = red;
            // AutoFit on the entire column sizes column 1 to its contents at this moment; later
            // blocks repeat AutoFit on their own ranges, so the width follows the labels added
            // below.
            subTitleRange1.EntireColumn.AutoFit();

            rowIndex++;
            // The system block begins at row 2, directly under the title in row 1, and runs to row
            // 6.
            startRowIndex = rowIndex;
            // Each row restarts at the first data column and writes label, value, label, value by
            // post-incrementing the column, so a row here uses columns 1 to 4.
            int itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "PN";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.PN.ToString();
            xlApp.Cells[rowIndex, itemColumIndex++] = "SN";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.SN;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Mac";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.MAC;
            xlApp.Cells[rowIndex, itemColumIndex++] = "DevName";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.SysDeviceName;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "time";
            // This row has only one label/value pair, so columns 3 and 4 stay empty but still sit
            // inside the bordered range.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.time;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "HardV";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.SysHardVersion;
            xlApp.Cells[rowIndex, itemColumIndex++] = "SoftV";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.SysSoftVersion;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "ScrTime";
            // The seconds suffix is appended as text, so a ScreenOffTime of 30 is written as
            // "30S".
            xlApp.Cells[rowIndex, itemColumIndex++] = one.ScreenOffTime.ToString() + "S";
            xlApp.Cells[rowIndex, itemColumIndex++] = "PowTime";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.PowerOffTime.ToString() + "S";

            int currrentRowIndex = rowIndex;
            // Border and left alignment cover the block from its first row to the current row
            // across columns 1 to 4, which is rows 2 to 6 for the system group.
            Microsoft.Office.Interop.Excel.Range range = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 3]];
            range.EntireColumn.AutoFit();
            // xlContinuous draws a solid line on the cell edges of the whole range.
            range.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // Columns 1 and 3 hold the labels in every row of this block, so these two
            // single-column ranges make the labels bold and blue while values keep the default
            // font.
            Microsoft.Office.Interop.Excel.Range range12 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range12.Font.Bold = true;
            range12.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range13 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range13.Font.Bold = true;
            range13.Font.Color = blue;

            //-------------------------
            //===============PSTA数据组========================
            rowIndex++;
            // The PTSA title goes in row 7, the first row after the system block, with no spacer
            // in between.
            xlApp.Cells[rowIndex, 1] = "PTSA";
            Microsoft.Office.Interop.Excel.Range subTitleRange2 = worksheet.Range[worksheet.Cells[rowIndex, 1], worksheet.Cells[rowIndex, 1]];
            subTitleRange2.Cells.Interior.Color = red;
            subTitleRange2.EntireColumn.AutoFit();

            rowIndex++;
            // The f1/t1/t2 row sits at row 8, immediately under the title.
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "f1";
            // "F4" formats with four decimals, so 0.123456 becomes "0.1235".
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.f1.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "t1";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t1.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "t2";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t2.ToString("F4");

            currrentRowIndex = rowIndex;
            // The f1/t1/t2 row has three pairs, so this block is six columns wide, and a third
            // label column, column 5, is bolded below.
            Microsoft.Office.Interop.Excel.Range range7 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 5]];
            range7.EntireColumn.AutoFit();
            range7.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range7.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range71 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range71.Font.Bold = true;
            range71.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range72 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range72.Font.Bold = true;
            range72.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range73 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 4], worksheet.Cells[currrentRowIndex, dataColumnIndex + 4]];
            range73.Font.Bold = true;
            range73.Font.Color = blue;

            // Adding 2 leaves one empty row as a spacer, so the table header lands in row 10 after
            // the f1 row at 8.
            rowIndex += 2;
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            // The header row starts with an empty corner cell, then one column header per value:
            // Current, DI and AD.
            xlApp.Cells[rowIndex, itemColumIndex++] = "";
            xlApp.Cells[rowIndex, itemColumIndex++] = "Current";
            xlApp.Cells[rowIndex, itemColumIndex++] = "DI";
            xlApp.Cells[rowIndex, itemColumIndex++] = "AD";

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "t365";
            // Each of the four rows takes a label and then the Current, DI and AD values in that
            // order, matching header columns 2 to 4; rows 11 to 14 hold t365, s365, t420 and s420.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.cT365;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t365Di;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t365d;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "s365";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.cS365;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.s365Di;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.s365d;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "t420";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.cT420;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t420Di;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.t420d;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "s420";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.cS420;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.s420Di;
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.s420d;

            currrentRowIndex = rowIndex;
            Microsoft.Office.Interop.Excel.Range range1 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 3]];
            range1.EntireColumn.AutoFit();
            range1.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range1.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // The bold header range runs from column 2 to column 5 on the header row only, while
            // range21 bolds the row labels in column 1 for rows 10 to 14.
            Microsoft.Office.Interop.Excel.Range range11 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 1], worksheet.Cells[startRowIndex, dataColumnIndex + 4]];
            range11.Font.Bold = true;
            range11.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range21 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range21.Font.Bold = true;
            range21.Font.Color = blue;

            //------------------------
            rowIndex += 2;
            // After another spacer row this block runs from row 16 to row 20 as label/value pairs.
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Solution";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.Solution;
            xlApp.Cells[rowIndex, itemColumIndex++] = "CalInfo";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.PtsaCalInfo;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Min";
            // MinRange and MaxRange are written unformatted, unlike the thresholds on the next
            // row, which use four decimals.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.MinRange;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Max";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.MaxRange;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "ColorTh";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.ColorThreshold.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "TurbTH";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.TurbThreshold.ToString("F4");

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "PName";
            // The value under PName comes from SName, and the value under Factor comes from Ratio.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.SName;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Factor";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.Ratio;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "S365Switch";
            // The last row holds one pair, leaving columns 3 and 4 empty within the bordered
            // range.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Ptsa.S365SwitchGate;

            currrentRowIndex = rowIndex;
            Microsoft.Office.Interop.Excel.Range range2 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 3]];
            range2.EntireColumn.AutoFit();
            range2.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range2.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range22 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range22.Font.Bold = true;
            range22.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range23 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range23.Font.Bold = true;
            range23.Font.Color = blue;

            //===============COND数据组========================
            rowIndex++;
            // The COND title follows straight after the PTSA settings block, with no spacer row,
            // at row 21.
            xlApp.Cells[rowIndex, 1] = "COND";
            Microsoft.Office.Interop.Excel.Range subTitleRange4 = worksheet.Range[worksheet.Cells[rowIndex, 1], worksheet.Cells[rowIndex, 1]];
            subTitleRange4.Cells.Interior.Color = red;
            subTitleRange4.EntireColumn.AutoFit();

            rowIndex++;
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Rg";
            // Values follow the label one per column, so the row uses Rg.Length plus one cells; Rg
            // must not be null, or the loop throws before anything is saved.
            for (int i = 0; i < one.Cond.Rg.Length; i++)
            {
                xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.Rg[i];
            }

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "SampleRx";
            // SampleRX is written the same way on the next row, row 23, and its length is
            // independent of Rg's.
            for (int i = 0; i < one.Cond.SampleRX.Length; i++)
            {
                xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.SampleRX[i];
            }

            currrentRowIndex = rowIndex;
            // The border spans columns 1 to 5, a label plus four values, and values from longer
            // arrays go into further columns beyond it; only column 1 is bolded because these rows
            // carry a single label.
            Microsoft.Office.Interop.Excel.Range range3 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 4]];
            range3.EntireColumn.AutoFit();
            range3.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range3.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range31 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range31.Font.Bold = true;
            range31.Font.Color = blue;

            //------------------------
            rowIndex += 2;
            // The calibration block starts after one spacer row, at row 25, and runs to row 29.
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "TempCp";
            // Single pair row, so columns 3 and 4 of row 25 remain blank.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.TempCp.ToString("F4");

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "CondK";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondK.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "Offset";
            // The Intercept value is written under the label "Offset".
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.Intercept.ToString("F4");

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "PowFactor";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.PowFactor.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "Rmeasure";
            // Rmeasure is written as it is, without the four-decimal formatting used for the other
            // values in this block.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.Rmeasure;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "TdsFactor";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.TdsFactor.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "Form";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.Form;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "UserDefCond";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.UserDefineCond;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Solution";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondSolution;

            currrentRowIndex = rowIndex;
            Microsoft.Office.Interop.Excel.Range range4 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 3]];
            range4.EntireColumn.AutoFit();
            range4.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range4.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range41 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range41.Font.Bold = true;
            range41.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range42 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range42.Font.Bold = true;
            range42.Font.Color = blue;

            //------------------------
            rowIndex += 2;
            // The limits block occupies rows 31 and 32 with two pairs per row.
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "EndPLimit";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondEndingPointLimit;
            xlApp.Cells[rowIndex, itemColumIndex++] = "EPLSol";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondEndingPointLimitSolution;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "EAbsbLimit";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondEndingPointAbsLimit;
            xlApp.Cells[rowIndex, itemColumIndex++] = "EPAbsbLSol";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Cond.CondEndingPointAbsLimitSolution;

            currrentRowIndex = rowIndex;
            // The border and left alignment cover columns 1 and 2 of rows 31 and 32; the labels in
            // column 3 are bolded separately by range52.
            Microsoft.Office.Interop.Excel.Range range5 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 1]];
            range5.EntireColumn.AutoFit();
            range5.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range5.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range51 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range51.Font.Bold = true;
            range51.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range52 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range52.Font.Bold = true;
            range52.Font.Color = blue;

            //================================
            rowIndex++;
            // The Temp title follows directly at row 33, and its data rows run from 34 to 37.
            xlApp.Cells[rowIndex, 1] = "Temp";
            Microsoft.Office.Interop.Excel.Range subTitleRange3 = worksheet.Range[worksheet.Cells[rowIndex, 1], worksheet.Cells[rowIndex, 1]];
            subTitleRange3.Cells.Interior.Color = red;
            subTitleRange3.EntireColumn.AutoFit();

            rowIndex++;
            startRowIndex = rowIndex;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "TempK";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.TempK.ToString("F4");
            xlApp.Cells[rowIndex, itemColumIndex++] = "TempB";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.TempB.ToString("F4");

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "TempRx";
            // The TempRx row has one pair only.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.TempRx.ToString("F4");

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "R0";
            // R0 and RtdA are assigned as they are, without the F4 formatting used for TempK,
            // TempB and TempRx, so Excel receives their raw values.
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.R0;
            xlApp.Cells[rowIndex, itemColumIndex++] = "RtdA";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.RtdA;

            rowIndex++;
            itemColumIndex = dataColumnIndex;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Unit";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.Unit;
            xlApp.Cells[rowIndex, itemColumIndex++] = "Factor";
            xlApp.Cells[rowIndex, itemColumIndex++] = one.Temp.Factor.ToString("F4");

            currrentRowIndex = rowIndex;
            // Same four-column layout as the system block: border over columns 1 to 4, with labels
            // in columns 1 and 3 bold and blue.
            Microsoft.Office.Interop.Excel.Range range6 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex + 3]];
            range6.EntireColumn.AutoFit();
            range6.Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            range6.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            Microsoft.Office.Interop.Excel.Range range61 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex], worksheet.Cells[currrentRowIndex, dataColumnIndex]];
            range61.Font.Bold = true;
            range61.Font.Color = blue;
            Microsoft.Office.Interop.Excel.Range range62 = worksheet.Range[worksheet.Cells[startRowIndex, dataColumnIndex + 2], worksheet.Cells[currrentRowIndex, dataColumnIndex + 2]];
            range62.Font.Bold = true;
            range62.Font.Color = blue;

            //--------------------------------            
            try
            {
                // Turning alerts off stops Excel from showing prompts such as the one asking
                // whether to replace an existing file, so an earlier export with the same name is
                // overwritten without asking.
                xlApp.DisplayAlerts = false;
                // SaveAs on the worksheet writes the workbook to NativePathName; the remaining
                // optional arguments are passed as missing, and xlNoChange keeps the access mode.
                worksheet.SaveAs(NativePathName, missing, missing, missing, missing, missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missing, missing, missing);
            }
            catch
            {
                // Any exception from SaveAs, for example when the file is open in another program,
                // shows a warning over the main window with the bare file name and makes the
                // method return false; the finally block still runs before the method returns.
                MessageBox.Show(Application.Current.MainWindow, string.Format("检查文件{0}是否被占用", excelFileName), "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            finally
            {
                // Close(false) discards the workbook without a save prompt, since SaveAs has
                // either written the file or failed; then the workbooks collection is closed and
                // the Excel process told to quit.
                workbook.Close(false, missing, missing);
                workbooks.Close();
                xlApp.Quit();
            }

            // true is reached only when SaveAs returned without throwing; exceptions raised
            // earlier, while starting Excel or filling cells, are outside the try and pass to the
            // caller.
            return true;
        }
    }
}
