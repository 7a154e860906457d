/*
 * Writes one device's burned-in parameters from a CsvSP380PPara record into a new Excel workbook
 * through Office Interop, then saves it as an .xlsx file in the application's base directory. A
 * single method moves a row cursor down one worksheet and writes label/value pairs in blocks.
 * First comes a device block. Then one four-part layout (three coefficients, a Current/DI/AD
 * table, solution settings and two eight-entry arrays) is written once for Ptsa and once for
 * Polymer. After each block the method borders, left-aligns and autofits the block's span and
 * colours its label columns. The return value reports whether the save succeeded; a failed save is
 * shown in a message box, and Excel is closed and quit either way.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using torsaTix.Core;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// 扩展viewmodel
    /// 实现csv等一些功能
    /// </summary>
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {




        #region 3.保存device数据，excel文件

        /// <summary>
        ///  保存烧录的设备参数
        /// </summary>
        public bool ExcelSP380PParaSave(CsvSP380PPara one)
        {
            // Short file name, used only in the failure message. It matches the file part of the
            // full path built on the next line: for example, product 7, SN A1 and MAC B2 give
            // 7_A1_B2_Parameter.xlsx.
            string NName = $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx";
            // The full path goes into the NativePathName member rather than a local, so it stays
            // set on the view model after this call returns.
            NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx");
            // Starts an Excel instance over COM, so Excel must be installed on the machine. It
            // stays hidden because the workbook is built and saved without any user interaction.
            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            excelApp.Visible = false;
            // Missing.Value fills each optional COM parameter that the Interop calls below leave
            // at Excel's default.
            var missingvalue = System.Reflection.Missing.Value;
            var books = excelApp.Workbooks;
            // Adds a fresh workbook and takes its active sheet. Values written through
            // excelApp.Cells and formatting applied through sheet.Range both land on this one
            // sheet, because it is the active one.
            var book = books.Add(missingvalue);
            Microsoft.Office.Interop.Excel.Worksheet sheet = book.ActiveSheet;

            // 颜色
            UInt64 icB = Color.IndianBlue;
            // icB colours the label text in every block; icbgo fills the background of the section
            // title cells (system, PTSA, Polymer).
            UInt64 icbgo = Color.OragneYellow;
            // 使用变量定义统一的格式 li记录行 sta 起始列 end 起始行 ty 当前列
            int sta = 1, end, ty;
            // li is the only cursor that moves forward across the sheet. Each block starts at the
            // current li, so adding or removing any li++ shifts every row written after it.
            int li = 1;

            #region 设计标题
            // 添加头部公用
            excelApp.Cells[1, 1] = "system";
            // 颜色
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].Cells.Interior.Color = icbgo;
            // Autofits all of column 1 at this point. Later blocks autofit again, so the final
            // widths fit the widest content written by the last autofit.
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].EntireColumn.AutoFit();
            li++;

            #region 设备数据sheet1
            // Device block: rows 2 to 6 across columns 1 to 4, with labels in columns 1 and 3 and
            // values in columns 2 and 4.
            sta = 1;//列开始横坐标
            end = li;//li为数据记录的纵坐标
            ty = sta;
            // Each pair is a label at ty and its value at ty+1. ty is reset to sta before every
            // row, so each row starts again in column 1.
            excelApp.Cells[li, ty] = "PN"; excelApp.Cells[li, ty + 1] = one.PN.ToString();
            excelApp.Cells[li, ty + 2] = "SN"; excelApp.Cells[li, ty + 3] = one.SN;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "Mac"; excelApp.Cells[li, ty + 1] = one.MAC;
            excelApp.Cells[li, ty + 2] = "DevName"; excelApp.Cells[li, ty + 3] = one.SysDeviceName;
            li++;
            ty = sta;
            // The time row holds a single pair, so columns 3 and 4 of row 4 stay empty but still
            // fall inside the bordered range.
            excelApp.Cells[li, ty] = "time"; excelApp.Cells[li, ty + 1] = one.time;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "HardV"; excelApp.Cells[li, ty + 1] = one.SysHardVersion;
            excelApp.Cells[li, ty + 2] = "SoftV"; excelApp.Cells[li, ty + 3] = one.SysSoftVersion;
            li++;
            ty = sta;
            // Both times get an S suffix and are stored as text; for example, ScreenOffTime 30
            // becomes "30S".
            excelApp.Cells[li, ty] = "ScrTime"; excelApp.Cells[li, ty + 1] = $"{one.ScreenOffTime}S";
            excelApp.Cells[li, ty + 2] = "PowTime"; excelApp.Cells[li, ty + 3] = $"{one.PowerOffTime}S";
            #region 设置格式
            // end2 is the block's last row. This block is not closed with li++; the next section
            // advances li itself before writing its title.
            var end2 = li;
            // The formatting range spans rows end to end2 and columns sta to sta+3, which here is
            // rows 2 to 6 and columns 1 to 4.
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            // Column 3 holds each row's second label, so it gets the same bold label colour as
            // column 1.
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Color = icB;
            #endregion
            #endregion

            #region ptsa
            // 头部公用
            li++;
            // The PTSA title lands in row 7, right below the device block's last row 6, and its
            // cell gets the title fill colour.
            excelApp.Cells[li, 1] = "PTSA";
            // 颜色
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].Cells.Interior.Color = icbgo;
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].EntireColumn.AutoFit();
            li++;

            sta = 1;
            // The Ptsa coefficient block is a single row, row 8, with three label/value pairs
            // across six columns. That is why the formatting below covers columns 1 to 6 and
            // styles label columns 1, 3 and 5.
            end = li;
            ty = sta;
            // F4 turns the number into text with four decimals; for example, 0.123456 becomes
            // "0.1235".
            excelApp.Cells[li, ty] = "f1"; excelApp.Cells[li, ty + 1] = one.Ptsa.f1.ToString("F4");
            excelApp.Cells[li, ty + 2] = "t1"; excelApp.Cells[li, ty + 3] = one.Ptsa.t1.ToString("F4");
            excelApp.Cells[li, ty + 4] = "t2"; excelApp.Cells[li, ty + 5] = one.Ptsa.t2.ToString("F4");
            #region 设置格式

            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 4], sheet.Cells[end2, sta + 4]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 4], sheet.Cells[end2, sta + 4]].Font.Color = icB;
            #endregion

            // 换行
            li++;

            // Two increments leave row 9 blank, so the table below starts at row 10.
            li++;
            #endregion

            #region t0PTSA  20200402 修改前
            sta = 1;
            // Current/DI/AD table: row 10 is the header row, and rows 11 to 14 hold t365, s365,
            // s410 and s470. Each of those rows has a current value, a DI value and an AD value in
            // columns 2 to 4. These values are assigned as they are, without the F4 text
            // formatting used elsewhere.
            end = li;
            ty = sta;
            // The header row's first cell is set to an empty string, leaving a blank corner cell
            // above the row labels.
            excelApp.Cells[li, ty] = "";
            excelApp.Cells[li, ty + 1] = "Current";
            excelApp.Cells[li, ty + 2] = "DI"; ;
            excelApp.Cells[li, ty + 3] = "AD";
            li++;
            ty = sta;
            // cT365 goes under Current, t365dDI under DI and t365d under AD. The s365, s410 and
            // s470 rows keep the same column order.
            excelApp.Cells[li, ty] = "t365"; excelApp.Cells[li, ty + 1] = one.Ptsa.cT365;
            excelApp.Cells[li, ty + 2] = one.Ptsa.t365dDI; excelApp.Cells[li, ty + 3] = one.Ptsa.t365d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s365"; excelApp.Cells[li, ty + 1] = one.Ptsa.cS365;
            excelApp.Cells[li, ty + 2] = one.Ptsa.s365dDI; excelApp.Cells[li, ty + 3] = one.Ptsa.s365d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s410"; excelApp.Cells[li, ty + 1] = one.Ptsa.cS410;
            excelApp.Cells[li, ty + 2] = one.Ptsa.s410dDI; excelApp.Cells[li, ty + 3] = one.Ptsa.s410d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s470"; excelApp.Cells[li, ty + 1] = one.Ptsa.cS470;
            excelApp.Cells[li, ty + 2] = one.Ptsa.s470dDI; excelApp.Cells[li, ty + 3] = one.Ptsa.s470d;
            #region 设置格式
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一行粗体
            sheet.Range[sheet.Cells[end, sta + 1], sheet.Cells[end, sta + 4]].Font.Bold = true;
            // The header row (row end) gets the bold label colour from column 2 onward, so the
            // column titles match the row labels.
            sheet.Range[sheet.Cells[end, sta + 1], sheet.Cells[end, sta + 4]].Font.Color = icB;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            #endregion
            // 换行
            li++;
            // Two increments again leave a blank row; the Ptsa solution block begins at row 16.
            li++;
            #endregion

            #region 把方案和算法优雅的放到后面
            #region

            #region Solution
            // Ptsa solution block: rows 16 to 20, with pairs in columns 1–2 and 3–4.
            sta = 1;
            end = li;
            ty = sta;
            excelApp.Cells[li, ty] = "Solution";
            excelApp.Cells[li, ty + 1] = one.Ptsa.Solution;
            excelApp.Cells[li, ty + 2] = "CalInfo";
            excelApp.Cells[li, ty + 3] = one.Ptsa.CalInfo;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "Min"; excelApp.Cells[li, ty + 1] = one.Ptsa.MinRange;
            excelApp.Cells[li, ty + 2] = "Max"; excelApp.Cells[li, ty + 3] = one.Ptsa.MaxRange;
            li++;
            ty = sta;
            // Only the two thresholds are formatted to four decimals; Min, Max and Factor are
            // written unformatted.
            excelApp.Cells[li, ty] = "ColorTh"; excelApp.Cells[li, ty + 1] = one.Ptsa.ColorThreshold.ToString("F4");
            excelApp.Cells[li, ty + 2] = "TurbTH"; excelApp.Cells[li, ty + 3] = one.Ptsa.TurbThreshold.ToString("F4");
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "PName"; excelApp.Cells[li, ty + 1] = one.Ptsa.sName;
            excelApp.Cells[li, ty + 2] = "Factor"; excelApp.Cells[li, ty + 3] = one.Ptsa.Factor;
            li++;
            ty = sta;
            // The S365Switch row holds a single pair, so columns 3 and 4 of row 20 stay empty
            // inside the bordered block.
            excelApp.Cells[li, ty] = "S365Switch"; excelApp.Cells[li, ty + 1] = one.Ptsa.S365SwitchGate;
            #region 设置格式
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Color = icB;
            #endregion
            // 换行
            li++;
            #endregion

            // Together with the li++ in the inner region, this leaves row 21 blank, and the array
            // block starts at row 22.
            li++;
            #endregion

            #region originScmp gainIndexV
            // Array block: originScmp[0..7] fill rows 22 to 29 and gainIndexV[0..7] fill rows 30
            // to 37, one pair per row in columns 1 and 2. Both arrays must hold at least eight
            // entries. A shorter or null array throws, and that exception leaves the method before
            // the save, close and quit steps run.
            sta = 1;
            end = li;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp0"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[0];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp1"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[1];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp2"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[2];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp3"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[3];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp4"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[4];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp5"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[5];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp6"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[6];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp7"; excelApp.Cells[li, ty + 1] = one.Ptsa.originScmp[7];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV0"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[0];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV1"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[1];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV2"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[2];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV3"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[3];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV4"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[4];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV5"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[5];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV6"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[6];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV7"; excelApp.Cells[li, ty + 1] = one.Ptsa.gainIndexV[7];
            #region 设置格式
            // The range covers rows 22 to 37 and columns 1 to 4. Only column 1 is styled as
            // labels, because each row has just one pair.
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            #endregion
            #endregion

            #endregion
            #endregion

            #region Polymer

            #region 1.Solution.Cal
            // 头部公用
            li++;
            // The Polymer section repeats the Ptsa layout field for field, reading from
            // one.Polymer. Its title sits in row 38, one row below the last gainIndexV row 37.
            excelApp.Cells[li, 1] = "Polymer";
            // 颜色
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].Cells.Interior.Color = icbgo;
            sheet.Range[sheet.Cells[li, 1], sheet.Cells[li, 1]].EntireColumn.AutoFit();
            li++;

            #region ptsa
            // The Polymer coefficient row is row 39; its formatting mirrors the Ptsa row across
            // six columns.
            sta = 1;
            end = li;
            ty = sta;
            excelApp.Cells[li, ty] = "f1"; excelApp.Cells[li, ty + 1] = one.Polymer.f1.ToString("F4");
            excelApp.Cells[li, ty + 2] = "t1"; excelApp.Cells[li, ty + 3] = one.Polymer.t1.ToString("F4");
            excelApp.Cells[li, ty + 4] = "t2"; excelApp.Cells[li, ty + 5] = one.Polymer.t2.ToString("F4");
            #region 设置格式

            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 5)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 4], sheet.Cells[end2, sta + 4]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 4], sheet.Cells[end2, sta + 4]].Font.Color = icB;
            #endregion

            // 换行
            li++;

            // Row 40 stays blank, and the Polymer Current/DI/AD table fills rows 41 to 45.
            li++;
            #endregion

            #region t0Polymer 20200402 修改前
            sta = 1;
            // end marks header row 41, which the header styling below uses.
            end = li;
            ty = sta;
            excelApp.Cells[li, ty] = "";
            excelApp.Cells[li, ty + 1] = "Current";
            excelApp.Cells[li, ty + 2] = "DI"; ;
            excelApp.Cells[li, ty + 3] = "AD";
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "t365"; excelApp.Cells[li, ty + 1] = one.Polymer.cT365;
            excelApp.Cells[li, ty + 2] = one.Polymer.t365dDI; excelApp.Cells[li, ty + 3] = one.Polymer.t365d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s365"; excelApp.Cells[li, ty + 1] = one.Polymer.cS365;
            excelApp.Cells[li, ty + 2] = one.Polymer.s365dDI; excelApp.Cells[li, ty + 3] = one.Polymer.s365d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s410"; excelApp.Cells[li, ty + 1] = one.Polymer.cS410;
            excelApp.Cells[li, ty + 2] = one.Polymer.s410dDI; excelApp.Cells[li, ty + 3] = one.Polymer.s410d;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "s470"; excelApp.Cells[li, ty + 1] = one.Polymer.cS470;
            excelApp.Cells[li, ty + 2] = one.Polymer.s470dDI; excelApp.Cells[li, ty + 3] = one.Polymer.s470d;
            #region 设置格式
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一行粗体
            sheet.Range[sheet.Cells[end, sta + 1], sheet.Cells[end, sta + 4]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 1], sheet.Cells[end, sta + 4]].Font.Color = icB;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            #endregion
            // 换行
            li++;
            // The Polymer solution block occupies rows 47 to 51.
            li++;
            #endregion

            #region 把方案和算法优雅的放到后面
            #region

            #region Solution
            sta = 1;
            end = li;
            ty = sta;
            excelApp.Cells[li, ty] = "Solution";
            excelApp.Cells[li, ty + 1] = one.Polymer.Solution;
            excelApp.Cells[li, ty + 2] = "CalInfo";
            excelApp.Cells[li, ty + 3] = one.Polymer.CalInfo;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "Min"; excelApp.Cells[li, ty + 1] = one.Polymer.MinRange;
            excelApp.Cells[li, ty + 2] = "Max"; excelApp.Cells[li, ty + 3] = one.Polymer.MaxRange;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "ColorTh"; excelApp.Cells[li, ty + 1] = one.Polymer.ColorThreshold.ToString("F4");
            excelApp.Cells[li, ty + 2] = "TurbTH"; excelApp.Cells[li, ty + 3] = one.Polymer.TurbThreshold.ToString("F4");
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "PName"; excelApp.Cells[li, ty + 1] = one.Polymer.sName;
            excelApp.Cells[li, ty + 2] = "Factor"; excelApp.Cells[li, ty + 3] = one.Polymer.Factor;
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "S365Switch"; excelApp.Cells[li, ty + 1] = one.Polymer.S365SwitchGate;
            #region 设置格式
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Bold = true;
            sheet.Range[sheet.Cells[end, sta + 2], sheet.Cells[end2, sta + 2]].Font.Color = icB;
            #endregion
            /// 新行
            li++;
            #endregion

            // Row 52 stays blank; the Polymer array block runs from row 53 to row 68.
            li++;
            #endregion

            #region originScmp gainIndexV
            sta = 1;
            end = li;
            ty = sta;
            // The same eight-entry requirement applies to one.Polymer.originScmp and
            // one.Polymer.gainIndexV as in the Ptsa block.
            excelApp.Cells[li, ty] = "originScmp0"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[0];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp1"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[1];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp2"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[2];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp3"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[3];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp4"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[4];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp5"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[5];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp6"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[6];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "originScmp7"; excelApp.Cells[li, ty + 1] = one.Polymer.originScmp[7];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV0"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[0];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV1"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[1];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV2"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[2];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV3"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[3];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV4"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[4];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV5"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[5];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV6"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[6];
            li++;
            ty = sta;
            excelApp.Cells[li, ty] = "gainIndexV7"; excelApp.Cells[li, ty + 1] = one.Polymer.gainIndexV[7];
            #region 设置格式
            end2 = li;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].EntireColumn.AutoFit();
            // 整体的边框
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].Borders.LineStyle = Microsoft.Office.Interop.Excel.XlLineStyle.xlContinuous;
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, (sta + 3)]].HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
            // 第一列粗体
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Bold = true;
            // 颜色
            sheet.Range[sheet.Cells[end, sta], sheet.Cells[end2, sta]].Font.Color = icB;
            #endregion
            #endregion

            #endregion
            #endregion
            #endregion

            // Starts as success and only the catch below clears it, so any exception thrown by the
            // save gives false.
            bool flagExcelSave = true;
            try
            {
                // With alerts off, Excel shows no prompts during SaveAs, so an existing file with
                // the same name is replaced without asking.
                excelApp.DisplayAlerts = false;
                // Saves the workbook that holds this sheet to NativePathName. The file format
                // argument is left at its default, and xlNoChange keeps the current access mode.
                sheet.SaveAs(NativePathName, missingvalue, missingvalue, missingvalue, missingvalue, missingvalue, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, missingvalue, missingvalue, missingvalue);
            }
            catch
            {
                // Every save failure is reported as a possible file lock, for example the same
                // file already open in Excel, and the message names NName. Reading
                // Application.Current.MainWindow for the dialog owner requires the UI thread.
                MessageBox.Show(Application.Current.MainWindow, $"检查文件{NName}是否被占用", "torsaTix", MessageBoxButton.OK, MessageBoxImage.Warning);
                flagExcelSave = false;
            }

            // Closes the workbook with SaveChanges set to false, so no second save or prompt
            // happens. Then the workbook collection is closed and Excel is told to quit, on both
            // the success and the failure path.
            book.Close(false, missingvalue, missingvalue);
            books.Close();
            excelApp.Quit();

            // True only when SaveAs completed without throwing.
            return flagExcelSave;
        }
        #endregion



    }
}
