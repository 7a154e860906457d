/*
 * Drives device jobs for the SP710 tab through _sfcMaster and appends each outcome to Message as a
 * new line. ReadFileList rebuilds the log lists from scratch, and ClearAllDataLog calls it again
 * after a successful clear. The two PTSA writes first copy a calculated value into its parameter
 * property, then write all PTSA parameters and read them back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Model.SubFuncCode;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Data log, conductivity resistor calibration and the writing of calculated PTSA slope and T1.</summary>
    partial class SP710FactoryViewModel
    {
        /// <summary>Reads the log files, their record counts and their records.</summary>
        public async Task ReadFileList()
        {
            // The lists are cleared before any read, so a failed read leaves them empty rather
            // than stale.
            LogFileNameList.Clear();
            SLogFileNameList.Clear();
            FileLogRecordList.Clear();
            FileInfo = await _sfcMaster.ReadDatalogInfo();
            // A null FileInfo skips the name read and ends in the same failure message.
            FileName = FileInfo == null ? null : await _sfcMaster.ReadDatalogFileNames(FileInfo);
            if (FileName == null)
            {
                Message += Environment.NewLine + "Read data log failed!";
                return;
            }
            LogList = new List<DatalogRecord>[FileName.FileNames.Count];
            LogListFileName = FileName.FileNames.ToArray();
            for (int i = 0; i < FileName.FileNames.Count; i++)
            {
                // Index counts from 1 for display, while ReadDatalogRecord below gets the 0-based
                // i.
                LogFileNameList.Add(new LogFileName { Index = (ushort)(i + 1), FileName = FileName.FileNames[i] });
                var file = new DataLogFile(i + 1) { FileName = FileName.FileNames[i] };
                file.RecordCount = await _sfcMaster.ReadDatalogFileLogCount(file.FileName, FileInfo.NameLength);
                SLogFileNameList.Add(file);
                LogList[i] = new List<DatalogRecord>();
                for (int k = 0; k < file.RecordCount; k++)
                {
                    var record = await _sfcMaster.ReadDatalogRecord((ushort)i, k, ProductId.IsSP700B());
                    // A null record ends only this file's loop; later files are still read.
                    if (record == null)
                        break;
                    // A skipped record still uses up its k, so a file that reports 5 records with
                    // one bad date keeps 4.
                    if (record.DataTime == default)
                        continue; // a record with an invalid date: skipped
                    LogList[i].Add(record);
                    // Count + 1 numbers records across files: if the first file keeps 3 records,
                    // the second file's first record is 4.
                    FileLogRecordList.Add(new DataLog(FileLogRecordList.Count + 1)
                    {
                        Type = record.LogRecordTypeString, Time = record.DataTimeString, Content = record.LogFactoryContent,
                    });
                }
            }
            Message += Environment.NewLine + "Read data log success!";
        }

        public async Task ClearAllDataLog()
        {
            if (await _sfcMaster.ClearDatalog())
            {
                Message += Environment.NewLine + "Clear data log success!";
                // Rereading shows the cleared log; on failure the lists keep what they showed.
                await ReadFileList();
            }
            else
                Message += Environment.NewLine + "Clear data log failed!";
        }

        public async Task ConductivityCalResistor()
        {
            float cond = await _sfcMaster.CalResCondParameter();
            // A conductivity of 0 or below counts as failure.
            if (cond > 0)
                Message += Environment.NewLine + "Conductivity calibrate resistor success!" + Environment.NewLine + "Conductivity: " + cond;
            else
                Message += Environment.NewLine + "Conductivity calibrate resistor failed!";
        }

        /// <summary>Writes the slope calculated by the PTSA calibration.</summary>
        public async Task<bool> PtsaCalWriteSlope()
        {
            // The property keeps the new value even when the write fails.
            PtsaSlope = PtsaCalSlope;
            return await WritePtsaAndReadBack("slope");
        }

        /// <summary>Writes the T1 calculated from the NO8 solution.</summary>
        public async Task<bool> PtsaCalWriteT1()
        {
            PtsaT1 = PtsaCalT1;
            return await WritePtsaAndReadBack("t1");
        }

        private async Task<bool> WritePtsaAndReadBack(string what)
        {
            // && reads back only after a successful write, so rc is true only when both steps
            // succeed.
            bool rc = await SetPtsaParameters() && await GetPtsaParameters();
            Message += Environment.NewLine + "Write PTSA " + what + (rc ? " success!" : " failed!");
            return rc;
        }
    }
}
