/*
 * Loads and edits device settings over the _sfcMaster connection for a factory tab. Each Get
 * method reads one block from the device into bindable properties, and each Set method writes
 * properties back. Every outcome is appended as a new line to Message, which serves as a running
 * log. OnLoaded runs the reads once in a fixed order and stops at the first one that fails;
 * GetSystemParameters has to run before the firmware version check because it fills
 * SysSoftVersion. Product-number changes chain a confirmation dialog, a device-name write, a
 * fluorescein-model toggle and the number write, with fixed pauses between steps and a re-read of
 * system parameters at the end.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

using torsaTix.Model;
using torsaTix.Core;
using Acr.UserDialogs;
using Splat;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using ReactiveUI;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using MvvmDialogs;
using System.Windows.Controls;
using Microsoft.Win32;

namespace torsaTix.PC.ViewModels
{
    internal partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Runs once per view model. _loaded is set before the first await, so a second call does
        /// nothing, whether it comes while the reads are still pending or after one of them failed.
        /// It resets the local Ptsa and calibration-solution inputs, then reads each parameter
        /// block in turn. The work-status result is not checked, but any later read that returns
        /// false ends the load and leaves the blocks after it unread.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                _loaded = true;
                PtsaAdvWriteEnable = false;
                PtsaAdvCalNum = 0;
                PtsaRereadNum = 0;
                CondCalibSolution = 1000f;
                OrpCalibSolution = 229;
                await GetWorkStatus();

                // SysSoftVersion, which the version check below uses, is filled by this read, so
                // this call has to stay ahead of that check.
                if (!await GetSystemParameters())
                {
                    return;
                }

                if (!await GetFlcnModelStatus())
                {
                    return;
                }
                if (!await GetPtsaParameters())
                {
                    return;
                }

                if (!await GetCondParameters())
                {
                    return;
                }

                if (!await GetTemperatureParameters())
                {
                    return;
                }

                if (!await GetpHORPParameters())
                {
                    return;
                }

                if (!await GetFluoresceinParameters())
                {
                    return;
                }

                if (!await GetColorimetryMethod())
                {
                    return;
                }

                // The pH module blocks are read only when the firmware version is newer than
                // v1.0r268: v1.0r270 compares as 1 and runs them, while v1.0r268 compares as 0 and
                // skips them. A null SysSoftVersion compares as -1 and also skips them.
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    if (!await pHModuleGetParameters())
                    {
                        return;
                    }
                    // This is the last step, so its result only affects the log.
                    await pHModuleGetSystemParameters();
                }
            }
        }

        /// <summary>
        /// Returns the Index-th run of consecutive decimal digits in Version, counting runs from 0,
        /// or -1 when there are fewer runs; every non-digit character ends a run. For v1.0r268,
        /// index 0 gives 1, index 1 gives 0, index 2 gives 268 and index 3 gives -1.
        /// </summary>
        private int _GetNumFromVersion(string Version, int Index)
        {
            int result = 0;
            int r_index = 0;
            bool Start = false;
            for (int i = 0; i < Version.Length; i++)
            {
                if ((Version[i] >= '0') && (Version[i] <= '9'))
                {
                    Start = true;
                    // Only digits of the requested run are accumulated; digits of earlier runs are
                    // skipped, and those runs only advance r_index when they end.
                    if (r_index == Index)
                    {
                        result = (result * 10) + (Version[i] - '0');
                    }
                }
                else
                {
                    // A non-digit after a run closes it: the requested run is returned here,
                    // otherwise the run counter moves on and the partial value is cleared.
                    if (Start == true)
                    {
                        if (r_index == Index)
                        {
                            return result;
                        }
                        r_index++;
                    }
                    result = 0;
                    Start = false;
                }
            }

            // A requested run that reaches the end of the string is closed here, as with the 268
            // of v1.0r268.
            if ((Start == true) && (r_index == Index))
            {
                return result;
            }

            return -1;
        }

        /*
         * 文字列で記載されたバージョン文字列を比較する。
         * 
         * Param: Version1, Version2 : 比較対象とするバージョン文字列 v1.00r104 等
         * 
         * Return: 比較結果 Version1 > Version2 の時, 1    Version1 < Version2 の時, -1   Version1 = Version2 の時, 0 
         */
        private int CompareVersions(string Version1, string Version2)
        {
            // A null first version counts as older than anything, so a version that was never read
            // is never treated as newer.
            if (Version1 == null)
            {
                return -1;
            }

            int v1, v2;
            bool v1f, v2f;

            int index = 0;

            // Compares group by group, and a group missing from one string counts as 0, so v1.0
            // and v1.0r0 compare equal. Letters are ignored, so v1.2 and 1.2 also compare equal.
            // The loop ends only when a group differs or both strings have run out of groups.
            while (true)
            {
                v1 = _GetNumFromVersion(Version1, index);
                if (v1 < 0)
                {
                    v1f = false;
                    v1 = 0;
                }
                else
                {
                    v1f = true;
                }

                v2 = _GetNumFromVersion(Version2, index);
                if (v2 < 0)
                {
                    v2f = false;
                    v2 = 0;
                }
                else
                {
                    v2f = true;
                }

                if (v1 > v2)
                {
                    return 1;
                }
                else if (v1 < v2)
                {
                    return -1;
                }
                else
                {
                    // Both sides are past their last group, so every group matched.
                    if (!v1f && !v2f)
                    {
                        return 0;
                    }
                    else
                    {
                        index++;
                    }
                }
            }
        }

        /// <summary>
        /// reboot bluetooth model
        /// </summary>
        public async Task RebootBTLEModel()
        {
            // Does nothing without a connection. The outcome is only logged to Message, and
            // nothing is read back after the reboot.
            if (_sfcMaster != null)
            {
                bool result = await _sfcMaster.RebootBTLE();
                if (result == true)
                {
                    Message = Message + Environment.NewLine + "Reboot bluetooth model success!";
                    Message = Message + Environment.NewLine + "Please wait for 3~5 seconds!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Reboot bluetooth model failed!";
                }
            }
        }

        /// <summary>
        /// Workstatus
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
            {
                return;
            }

            // The device answers with a status string. Only the exact text OK! counts as success;
            // any other answer is logged and leaves WorkStatus unchanged.
            string result = await _sfcMaster.SetWorkStatus(selection);

            Message = Message + Environment.NewLine + "Set " + selection + "work status " + result;
            if (result == "OK!")
            {
                // Any selection other than factory is treated as user status.
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                }
                else
                {
                    WorkStatus = "User work status!";

                    // Leaving factory status also resets the automatic power-off time to 60 and
                    // writes it to the device, replacing whatever value was set before.
                    PowerOffTime = 60;
                    await SetSysPowerOffTime();
                }
            }
        }

        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            // The device's answer is stored in WorkStatus as is. The extra delays elsewhere run
            // only when this text equals the exact factory string that SetWorkStatus writes.
            string result = await _sfcMaster.GetWorkStatus();
            WorkStatus = result;
            Message = Message + Environment.NewLine + "Work status: " + result;
        }

        public async Task<bool> GetPtsaMeasureStatus()
        {
            // Only the first returned register is used: 0 means measurement disabled and any other
            // value means enabled. A null array means the read failed and leaves PtsaMeasureStatus
            // unchanged.
            ushort[] result = await _sfcMaster.GetPtsaMeasureStatus();
            if (result != null)
            {
                Message = Message + Environment.NewLine + "Get ptsa measure status success!";
                if(result[0] == 0)
                {
                    PtsaMeasureStatus = "PtsaDisable";
                }
                else
                {
                    PtsaMeasureStatus = "PtsaEnable";
                }

                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get ptsa measure status failed!";
                return false;
            }
        }

        /// <summary>
        /// After a successful write the status is read back, so a true result means both the write
        /// and the read-back worked.
        /// </summary>
        public async Task<bool> EnablePtsaMeasure()
        {
            bool ret = await _sfcMaster.EnablePtsaMeasure(true);
            if(ret == true)
            {
                Message = Message + Environment.NewLine + "Enable ptsa measure status success!";
                return await GetPtsaMeasureStatus();
            }
            else
            {
                Message = Message + Environment.NewLine + "Enable ptsa measure status failed!";
            }

            return false;
        }

        /// <summary>
        /// Same flow as EnablePtsaMeasure with false; the displayed status comes from the
        /// read-back.
        /// </summary>
        public async Task<bool> DisablePtsaMeasure()
        {
            bool ret = await _sfcMaster.EnablePtsaMeasure(false);
            if (ret == true)
            {
                Message = Message + Environment.NewLine + "Disable ptsa measure status success!";
                return await GetPtsaMeasureStatus();
            }
            else
            {
                Message = Message + Environment.NewLine + "Disable ptsa measure status failed!";
            }

            return false;
        }

        /// <summary>
        /// Decodes the fluorescein measurement flag the same way GetPtsaMeasureStatus decodes its
        /// flag.
        /// </summary>
        public async Task<bool> GetFlcnMeasureStatus()
        {
            ushort[] result = await _sfcMaster.GetFlcnMeasureStatus();
            if (result != null)
            {
                Message = Message + Environment.NewLine + "Get flcn measure status success!";
                if (result[0] == 0)
                {
                    FlcnMeasureStatus = "FlcnDisable";
                }
                else
                {
                    FlcnMeasureStatus = "FlcnEnable";
                }

                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get flcn measure status failed!";
                return false;
            }
        }

        /// <summary>
        /// After a successful write the flag is read back into FlcnMeasureStatus, and the read-back
        /// decides the return value.
        /// </summary>
        public async Task<bool> EnableFlcnMeasure()
        {
            bool ret = await _sfcMaster.EnableFlcnMeasure(true);
            if (ret == true)
            {
                Message = Message + Environment.NewLine + "Enable flcn measure status success!";
                return await GetFlcnMeasureStatus();
            }
            else
            {
                Message = Message + Environment.NewLine + "Enable flcn measure status failed!";
            }

            return false;
        }

        public async Task<bool> DisableFlcnMeasure()
        {
            bool ret = await _sfcMaster.EnableFlcnMeasure(false);
            if (ret == true)
            {
                Message = Message + Environment.NewLine + "Disable flcn measure status success!";
                return await GetFlcnMeasureStatus();
            }
            else
            {
                Message = Message + Environment.NewLine + "Disable flcn measure status failed!";
            }

            return false;
        }

        #region Language
        /// <summary>
        /// The setter compares ordinally and raises the change notification only when the text
        /// actually differs.
        /// </summary>
        public string Language
        {
            get { return _Language; }
            set
            {
                if (string.Equals(_Language, value, StringComparison.Ordinal))
                    return;
                _Language = value;
                RaisePropertyChanged(() => Language);
            }
        }

        public async Task<bool> GetLanguage()
        {
            // The reply is assigned to Language before it is checked, so on failure the bound
            // Language shows the text failed. That exact reply is the only failure signal.
            Language = await _sfcMaster.GetLanguage();
            if (Language == "failed")
            {
                Message = Message + Environment.NewLine + "Get language status failed";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get language status success";
                Message = Message + Environment.NewLine + "Language: " + Language;
                return true;
            }
        }

        public async Task<bool> SetLanguageEnglish()
        {
            // Success is only logged. Nothing here waits for the device to come back or re-reads
            // the language.
            bool result = await _sfcMaster.SetLanguageEnglish();

            if (result)
            {
                Message = Message + Environment.NewLine + "Set language English success";
                Message = Message + Environment.NewLine + "Device will reboot!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set language English failed";
            }
            return result;
        }

        public async Task<bool> SetLanguageChinese()
        {
            bool result = await _sfcMaster.SetLanguageChinese();
            if (result)
            {
                Message = Message + Environment.NewLine + "Set language Chinese success";
                Message = Message + Environment.NewLine + "Device will reboot!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set language Chinese failed";
            }
            return result;
        }

        /// <summary>
        /// The command properties follow the same pattern as Language: an equality check first,
        /// then a change notification only on a real change.
        /// </summary>
        public ReactiveCommand ReadLanguageCommand
        {
            get { return _ReadLanguageCommand; }
            set
            {
                if (object.Equals(_ReadLanguageCommand, value))
                    return;
                _ReadLanguageCommand = value;
                RaisePropertyChanged(() => ReadLanguageCommand);
            }
        }

        public ReactiveCommand SetEnglishCommand
        {
            get { return _SetEnglishCommand; }
            set
            {
                if (object.Equals(_SetEnglishCommand, value))
                    return;
                _SetEnglishCommand = value;
                RaisePropertyChanged(() => SetEnglishCommand);
            }
        }

        public ReactiveCommand SetChineseCommand
        {
            get { return _SetChineseCommand; }
            set
            {
                if (object.Equals(_SetChineseCommand, value))
                    return;
                _SetChineseCommand = value;
                RaisePropertyChanged(() => SetChineseCommand);
            }
        }
        #endregion

        /// <summary>
        /// factory default
        /// </summary>
        public async Task SetFactoryDefault()
        {
            // Only the reply success triggers the refresh; the reply is logged in every case.
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message = Message + Environment.NewLine + "Factory Default " + result + "!";
            if (result == "success")
            {
                // Reloads the blocks in the same order as OnLoaded but ignores each result, so one
                // failed read does not stop the rest. Colorimetry and the pH module are not
                // re-read here.
                await GetWorkStatus();
                await GetSystemParameters();
                await GetFlcnModelStatus();
                await GetPtsaParameters();
                await GetCondParameters();
                await GetTemperatureParameters();
                await GetpHORPParameters();
                // Fluorescein parameters are re-read only when the ProductId, just refreshed by
                // GetSystemParameters above, is SP700B.
                if (ProductId == ProductId.SP700B)
                {
                    await GetFluoresceinParameters();
                }
            }
        }

        /// <summary>
        /// set device name
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            // Writes the current SysDeviceName, so callers set that property first, as the
            // SetSP710 methods do.
            bool result = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if(result == true)
            {
                Message = Message + Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set device name failed!";
                return false;
            }
        }

        /// <summary>
        /// set serial
        /// </summary>
        public async Task SetSystemSerial()
        {
            // Returns no result, so callers cannot react to a failed serial write; the outcome
            // appears only in Message.
            bool result = await _sfcMaster.SysSetSerial(SysSerial);
            if (result == true)
            {
                Message = Message + Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// set hardversion
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            bool result = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (result == true)
            {
                Message = Message + Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        /// <summary>
        /// set screen off time
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            // The device answers with a result word that is logged as is; nothing is read back.
            string result = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);

            Message = Message + Environment.NewLine + "Set screen off time " + result + "!";
        }

        /// <summary>
        /// set power off time
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string result = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);

            Message = Message + Environment.NewLine + "Set power off time " + result + "!";
        }

        /// <summary>
        /// Dispatches on PNIndex. Indices 0, 2 and 4 go to methods that write the name without the
        /// B suffix and turn the fluorescein model off; indices 1, 3 and 5 go to methods that write
        /// the B-suffixed name and turn it on. Any other index returns false without touching the
        /// device. This mapping matches the one GetSystemParameters uses to set PNIndex from the
        /// product id.
        /// </summary>
        public async Task<bool> SetPN()
        {
            if (PNIndex >= 6)
            {
                return false;
            }
            else if (PNIndex == 0)
            {
                return await SetSP710PN();
            }
            else if (PNIndex == 2)
            {
                return await SetSP710USPN();
            }
            else if (PNIndex == 4)
            {
                return await SetSP710CAPN();
            }
            else if (PNIndex == 1)
            {
                return await SetSP710BPN();
            }
            else if (PNIndex == 3)
            {
                return await SetSP710BUSPN();
            }
            else if (PNIndex == 5)
            {
                return await SetSP710BCAPN();
            }

            return false;
        }

        /// <summary>
        /// Writes only the product number for the chosen PNIndex after a confirmation, leaving the
        /// device name and fluorescein model as they are. It uses the same index-to-number table as
        /// the SetSP710 methods, and returns false for an index of 6 or more or when the user
        /// cancels.
        /// </summary>
        public async Task<bool> OnlySetPN()
        {
            uint PN = 0;
            if (PNIndex >= 6)
            {
                return false;
            }

            string ret = "Error";
            if (PNIndex == 0)
            {
                PN = 0xc4b0;
                ret = "Set device as SP-710?";
            }
            else if (PNIndex == 2)
            {
                PN = 0xc48d;
                ret = "Set device as SP-710US?";
            }
            else if (PNIndex == 4)
            {
                PN = 0xc490;
                ret = "Set device as SP-710CA?";
            }
            else if (PNIndex == 1)
            {
                PN = 0xc48c;
                ret = "Set device as SP-710B?";
            }
            else if (PNIndex == 3)
            {
                PN = 0xc48e;
                ret = "Set device as SP-710BUS?";
            }
            else if (PNIndex == 5)
            {
                PN = 0xc491;
                ret = "Set device as SP-710BCA?";
            }

            // The modal box blocks until the user answers; only Cancel aborts, and OK goes on to
            // the write.
            if (MessageBox.Show(ret, "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Runs three steps in a fixed order and stops at the first failure: device name,
        /// fluorescein model off, then product number. If a step after the name write fails, the
        /// new name stays on the device while the product number is unchanged.
        /// </summary>
        public async Task<bool> SetSP710PN()
        {
            if(MessageBox.Show("Set device as SP-710?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    // Waits 1500 ms after the name write, or 3000 ms in total when WorkStatus
                    // holds the factory text, before sending the next request.
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await DisableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            // The product number write also refreshes system parameters, which resets ProductId
            // and PNIndex from what the device now reports.
            uint PN = 0xc4b0;
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Same sequence as SetSP710PN, but with the B-suffixed name and the fluorescein model
        /// turned on.
        /// </summary>
        public async Task<bool> SetSP710BPN()
        {
            if (MessageBox.Show("Set device as SP-710B?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710B";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await EnableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            uint PN = 0xc48c;
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Same as SetSP710PN apart from the product number and the prompt text.
        /// </summary>
        public async Task<bool> SetSP710USPN()
        {
            if (MessageBox.Show("Set device as SP-710 US?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await DisableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            uint PN = 0xc48d;
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Same as SetSP710BPN apart from the product number and the prompt text.
        /// </summary>
        public async Task<bool> SetSP710BUSPN()
        {
            if (MessageBox.Show("Set device as SP-710B US?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710B";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await EnableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            uint PN = 0xc48e;
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Same steps as SetSP710PN apart from the product number and the prompt text.
        /// </summary>
        public async Task<bool> SetSP710CAPN()
        {
            if (MessageBox.Show("Set device as SP-710 CA?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await DisableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            uint PN = 0xc490;
            await SetPNNumber(PN);
            return await SetPNNumber(PN);
        }

        /// <summary>
        /// Same as SetSP710BPN apart from the product number and the prompt text.
        /// </summary>
        public async Task<bool> SetSP710BCAPN()
        {
            if (MessageBox.Show("Set device as SP-710B CA?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }
            else
            {
                SysDeviceName = "SP-710B";
                bool result = await SetSystemDeviceName();
                if (result == false)
                {
                    return false;
                }
                else
                {
                    await Task.Delay(1500);
                    if (WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(1500);
                    }
                    result = await EnableFlcnModel();
                    if (result == false)
                    {
                        return false;
                    }
                }
            }

            uint PN = 0xc491;
            return await SetPNNumber(PN);
        }

        public async Task<bool> SetPNNumber(uint PN)
        {
            // On success it pauses like the other writes, then re-reads system parameters so the
            // product id and the derived flags follow the new number. The result of that refresh
            // is ignored and true is returned.
            bool result = await _sfcMaster.SysSetProductNumber(PN);
            if(result == true)
            {
                Message = Message + Environment.NewLine + "Set PN success!";
                await Task.Delay(1500);
                if (WorkStatus == "Factory work status!")
                {
                    await Task.Delay(1500);
                }
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set PN failed!";
            }

            return false;
        }

        public async Task<bool> EnableFlcnModel()
        {
            // Turns the fluorescein model on, waits 1500 ms (3000 ms in factory status), then
            // reads the model status back into FluoresceinStatus. The return value reflects only
            // the write.
            bool result = await _sfcMaster.SP710EnableFlcn(true);
            if (result == true)
            {
                Message = Message + Environment.NewLine + "Enable fluorescein model success!";
                await Task.Delay(1500);
                if (WorkStatus == "Factory work status!")
                {
                    await Task.Delay(1500);
                }
                await GetFlcnModelStatus();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Enable fluorescein model failed!";
                return false;
            }
        }

        public async Task<bool> DisableFlcnModel()
        {
            // Mirror of EnableFlcnModel that turns the model off.
            bool result = await _sfcMaster.SP710EnableFlcn(false);
            if (result == true)
            {
                Message = Message + Environment.NewLine + "Disable fluorescein model success!";
                await Task.Delay(1500);
                if (WorkStatus == "Factory work status!")
                {
                    await Task.Delay(1500);
                }
                await GetFlcnModelStatus();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Disable fluorescein model failed!";
                return false;
            }
        }

        public async Task<bool> GetFlcnModelStatus()
        {
            bool rc = false;
            // A nonzero first register means Enable and zero means Disable. A null reply leaves
            // FluoresceinStatus as it was and returns false.
            ushort[] result = await _sfcMaster.SP710GetFlcnModeStatus();
            if (result != null)
            {
                if (result[0] != 0)
                {
                    FluoresceinStatus = "Enable";
                }
                else
                {
                    FluoresceinStatus = "Disable";
                }
                Message = Message + Environment.NewLine + "Get fluorescein model status success!";
                rc = true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get fluorescein model status failed!";
            }

            return rc;
        }
        /// <summary>
        /// get system parameters
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            // Without a connection it returns false without logging, which stops OnLoaded at this
            // step.
            if (_sfcMaster == null)
            {
                return false;
            }
            bool rc = false;

            SysParameter result = await _sfcMaster.GetSystemParametersAsync();
            if (result == null)
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Read system parameter success!";
            SysRunStatus = result.RunStatus;
            SysCommStatus = result.CommStatus;
            SysCalibStatus = result.CalibStatus;
            SysConfigStatus = result.ConfigStatus;
            SysProductNumber = result.ProductNumber;
            // ProductId is a direct cast of the stored number, so an unknown number gives an enum
            // value with no named member and falls into the else branches below.
            ProductId  = (ProductId)SysProductNumber;
            // The branches are checked in order and set at most one of the two flags: SP700 family
            // members other than SP700CT enable the first, the SP700B family enables the second,
            // and anything else clears both.
            if (ProductIdExtension.IsSP700((ProductId)SysProductNumber) && (ProductId)SysProductNumber != ProductId.SP700CT)
            {
                IsSP700Enable = true;
                IsSP700BEnable = false;
            }else if (ProductIdExtension.IsSP700B((ProductId)SysProductNumber))
            {
                IsSP700Enable = false;
                IsSP700BEnable = true;
            }
            else
            {
                IsSP700Enable = false;
                IsSP700BEnable = false;
            }
            // PNIndex is updated only for the six product ids that SetPN handles; for any other id
            // it keeps its previous value.
            if (ProductId == ProductId.SP710)
            {
                PNIndex = 0;
            }else if (ProductId == ProductId.SP710B)
            {
                PNIndex = 1;
            }else if (ProductId == ProductId.SP710US)
            {
                PNIndex = 2;
            }else if (ProductId == ProductId.SP710BUS)
            {
                PNIndex = 3;
            }else if (ProductId == ProductId.SP710CA)
            {
                PNIndex = 4;
            }else if (ProductId == ProductId.SP710BCA)
            {
                PNIndex = 5;
            }

            // Device strings arrive as fixed char arrays padded with NUL, and each is cut at the
            // first NUL, so {'A','B','\0','\0'} becomes AB.
            SysDeviceName = new string(result.DeviceName);
            int i = SysDeviceName.IndexOf('\0');
            if (i != -1)
            {
                SysDeviceName = SysDeviceName.Substring(0, i);
            }
            SysSerial = new string(result.Serial);
            i = SysSerial.IndexOf('\0');
            if (i != -1)
            {
                SysSerial = SysSerial.Substring(0, i);
            }
            SysHardVersion = new string(result.HardVersion);
            i = SysHardVersion.IndexOf('\0');
            if (i != -1)
            {
                SysHardVersion = SysHardVersion.Substring(0, i);
            }
            SysSoftVersion = new string(result.SoftVersion);
            i = SysSoftVersion.IndexOf('\0');
            if (i != -1)
            {
                SysSoftVersion = SysSoftVersion.Substring(0, i);
            }

            SysIsBrarelia = result.IsBrarelia;

            // Copies as many reserved values as the device returned, so SysRsv has to be at least
            // that long.
            for (int j = 0; j < result.Rsv.Length; j++)
            {
                SysRsv[j] = result.Rsv[j];
            }
            rc = true;

            // The hardware version stays 1 when it cannot be parsed.
            decimal hw_ver = 1M; //v1.1 etc.
            string tmp = SysHardVersion;
            // Strips every character other than digits and dots, so HW V1.5 becomes 1.5. The next
            // pattern rejects strings with more than one dot, such as 1.5.2, and an empty result
            // fails TryParse; in both cases the default of 1 stays.
            tmp = System.Text.RegularExpressions.Regex.Replace(tmp, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(tmp, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(tmp, out decimal parsed_ver))
            {
                hw_ver = parsed_ver;
            }
            // New calibration is chosen only for SP710 family products whose hardware version is
            // at most 1.5: 1.5 gives IsNewCal and 1.6 gives IsOldCal. The two flags are always set
            // to opposite values.
            if ((hw_ver <= 1.5M) && ProductIdExtension.IsSP710(ProductId))
            {
                IsNewCal = true;
                IsOldCal = false;
            }
            else
            {
                IsNewCal = false;
                IsOldCal = true;
            }

            // A failed fluorescein status read makes the whole call return false, even though the
            // system block has already been applied to the properties.
            if (!await GetFlcnModelStatus())
            {
                return false;
            }

            // A power-off time of 0 is treated as a failed read. The screen-off time is read only
            // after a nonzero power-off time, and a 0 there keeps the previous ScreenOffTime.
            // Neither failure changes the return value.
            ushort temp =  await _sfcMaster.GetPowerOffTimeAsync();
            if(temp != 0)
            {
                PowerOffTime = temp;
                Message = Message + Environment.NewLine + "Read power off time success!";
                temp = await _sfcMaster.GetScreenOffTimeAsync();
                if (temp != 0)
                {
                    ScreenOffTime = temp;
                    Message = Message + Environment.NewLine + "Read screen off time success!";
                    temp = await _sfcMaster.GetScreenOffTimeAsync();
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read power off time failed!";
            }

            return rc;
        }

        public async Task<bool> SetPtsaParameters()
        {
            // Builds the full parameter block from the bound properties and writes it in one
            // request, so every field is sent, including ones the user did not change.
            SP710PtsaParameter para = new SP710PtsaParameter();

            para.f1 = PtsaSlope;
            para.t1 = PtsaT1;
            para.t2 = PtsaT2;
            para.t365Di = PtsaT365Di;
            para.s365Di = PtsaS365Di;
            para.t420Di = PtsaT420Di;
            para.s420Di = PtsaS420Di;
            para.cT365 = PtsacT365;
            para.cS365 = PtsacS365;
            para.cT420 = PtsacT420;
            para.cS420 = PtsacS420;
            para.Solution = PtsaSolution;
            para.MinRange = PtsaMinValue;
            para.MaxRange = PtsaMaxValue;
            para.ColorThreshold = PtsaColorThreshold;
            para.TurbThreshold = PtsaTurbThreshold;
            // The name is copied into the fixed-length Name array: shorter names are padded with
            // NUL, longer ones are cut to the array length, and a null name becomes all NUL.
            char[] chs = (PtsaProductName ?? string.Empty).ToCharArray();
            for (int j = 0; j < para.Name.Length; j++)
            {
                if (j < chs.Length)
                {
                    para.Name[j] = chs[j];
                }
                else
                {
                    para.Name[j] = '\0';
                }
            }
            para.Ratio = PtsaProductFactor;
            para.CalResult = PtsaCalResult;
            para.S365SwitchGate = PtsaS365SwitchGate;
            para.t365d = Ptsat365d;
            para.s365d = Ptsas365d;
            para.t420d = Ptsat420d;
            para.s420d = Ptsas420d;
            para.s365dOff = Ptsas365dOff;

            if (await _sfcMaster.SP710SetPtsaParameter(para))
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters sucess!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters failed!";
                return false;
            }
        }

        public async Task<bool> GetPtsaParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            // A null reply means the read failed and leaves every Ptsa property unchanged.
            SP710PtsaParameter result = await _sfcMaster.SP710GetPtsaParameters();
            if (result == null)
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Read ptsa parameter success!";

            PtsaSlope = result.f1;
            PtsaT1 = result.t1;
            PtsaT2 = result.t2;
            PtsaT365Di = result.t365Di;
            PtsaS365Di = result.s365Di;
            PtsaT420Di = result.t420Di;
            PtsaS420Di = result.s420Di;
            PtsacT365 = result.cT365;
            PtsacS365 = result.cS365;
            PtsacT420 = result.cT420;
            PtsacS420 = result.cS420;
            PtsaSolution = result.Solution;
            PtsaMinValue = result.MinRange;
            PtsaMaxValue = result.MaxRange;
            PtsaColorThreshold = result.ColorThreshold;
            PtsaTurbThreshold = result.TurbThreshold;
            // The name arrives NUL-padded and is cut at the first NUL, mirroring the padding that
            // SetPtsaParameters writes.
            PtsaProductName = new string(result.Name);
            int k = PtsaProductName.IndexOf('\0');
            if (k != -1)
            {
                PtsaProductName = PtsaProductName.Substring(0, k);
            }
            PtsaProductFactor = result.Ratio;
            PtsaCalResult = result.CalResult;
            PtsaS365SwitchGate = result.S365SwitchGate;
            Ptsat365d = result.t365d;
            Ptsas365d = result.s365d;
            Ptsat420d = result.t420d;
            Ptsas420d = result.s420d;
            Ptsas365dOff = result.s365dOff;
            // CalResult codes 1 to 4 are logged and shown as warnings. Code 0 shows Success
            // without a log line, and any other value leaves PtsaCalInfo as it was. The method
            // returns true whatever the code.
            if (PtsaCalResult == 1)
            {
                Message = Message + Environment.NewLine + "Below average slope value";
                PtsaCalInfo = "Below average slope value";
            }
            else if (PtsaCalResult == 2)
            {
                Message = Message + Environment.NewLine + "Above average slope value";
                PtsaCalInfo = "Above average slope value";
            }
            else if (PtsaCalResult == 3)
            {
                Message = Message + Environment.NewLine + "DI and solution too close";
                PtsaCalInfo = "DI and solution too close";
            }
            else if (PtsaCalResult == 4)
            {
                Message = Message + Environment.NewLine + "Internal Parameter warning";
                PtsaCalInfo = "Internal Parameter warning";
            }
            else if (PtsaCalResult == 0)
            {
                PtsaCalInfo = "Success";
            }

            return true;
        }

        public async Task<bool> SetPtsaParameters2()
        {
            SP710PtsaParameter2 para = new SP710PtsaParameter2();

            // Each array index takes the bound field with the same numeric suffix, so both arrays
            // of the block must hold at least eight elements.
            para.originScmp[0] = originScmp0;
            para.originScmp[1] = originScmp1;
            para.originScmp[2] = originScmp2;
            para.originScmp[3] = originScmp3;
            para.originScmp[4] = originScmp4;
            para.originScmp[5] = originScmp5;
            para.originScmp[6] = originScmp6;
            para.originScmp[7] = originScmp7;

            para.gainIndexV[0] = gainIndexV0;
            para.gainIndexV[1] = gainIndexV1;
            para.gainIndexV[2] = gainIndexV2;
            para.gainIndexV[3] = gainIndexV3;
            para.gainIndexV[4] = gainIndexV4;
            para.gainIndexV[5] = gainIndexV5;
            para.gainIndexV[6] = gainIndexV6;
            para.gainIndexV[7] = gainIndexV7;

            if (await _sfcMaster.SP710SetPtsaParameter2(para))
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters part 2 sucess!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters part 2 failed!";
                return false;
            }
        }

        public async Task<bool> GetPtsaParameters2()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            // Reads the same layout of eight plus eight values back; a null reply leaves all
            // sixteen fields unchanged.
            SP710PtsaParameter2 result = await _sfcMaster.SP710GetPtsaParameters2();
            if (result == null)
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter part 2 failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Read ptsa parameter part 2 success!";


            originScmp0 = result.originScmp[0];
            originScmp1 = result.originScmp[1];
            originScmp2 = result.originScmp[2];
            originScmp3 = result.originScmp[3];
            originScmp4 = result.originScmp[4];
            originScmp5 = result.originScmp[5];
            originScmp6 = result.originScmp[6];
            originScmp7 = result.originScmp[7];

            gainIndexV0 = result.gainIndexV[0];
            gainIndexV1 = result.gainIndexV[1];
            gainIndexV2 = result.gainIndexV[2];
            gainIndexV3 = result.gainIndexV[3];
            gainIndexV4 = result.gainIndexV[4];
            gainIndexV5 = result.gainIndexV[5];
            gainIndexV6 = result.gainIndexV[6];
            gainIndexV7 = result.gainIndexV[7];

            return true;
        }

        public async Task PtsaAutoCurrent()
        {
            // The device's reply is logged as is; no ranges are read back here.
            string result = await _sfcMaster.PtsaAutoCurrent();
            Message = Message + Environment.NewLine + "Ptsa auto current " + result;
        }

        public async Task<bool> PtsaAutoReadPara()
        {
            // Expects eight values as min/max pairs in the order T365, S365, T420, S420. Setting
            // PtsaParaFlag unlocks PtsaAutoWritePara.
            ushort[] result = await _sfcMaster.PtsaAutoReadPara();
            if (result == null)
            {
                Message = Message + Environment.NewLine + "Ptsa read autocurrent ranges failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Ptsa read autocurrent ranges succes!";
            PtsaAutoT365Min = result[0];
            PtsaAutoT365Max = result[1];
            PtsaAutoS365Min = result[2];
            PtsaAutoS365Max = result[3];
            PtsaAutoT420Min = result[4];
            PtsaAutoT420Max = result[5];
            PtsaAutoS420Min = result[6];
            PtsaAutoS420Max = result[7];
            PtsaParaFlag = true;

            return true;
        }

        public async Task<bool> PtsaAutoWritePara()
        {
            // Refuses to write until a range read has succeeded, so range values never loaded from
            // the device are not sent.
            if (!PtsaParaFlag)
            {
                Message = Message + Environment.NewLine + "Please read Ptsa autocurrent ranges first!";
                return false;
            }
            // Packs the ranges in the same order in which PtsaAutoReadPara unpacks them, so a read
            // followed by a write round-trips the values unchanged.
            ushort[] currentRange = new ushort[8];
            currentRange[0] = PtsaAutoT365Min;
            currentRange[1] = PtsaAutoT365Max;
            currentRange[2] = PtsaAutoS365Min;
            currentRange[3] = PtsaAutoS365Max;
            currentRange[4] = PtsaAutoT420Min;
            currentRange[5] = PtsaAutoT420Max;
            currentRange[6] = PtsaAutoS420Min;
            currentRange[7] = PtsaAutoS420Max;
            if (!await _sfcMaster.PtsaAutoWritePara(currentRange))
            {
                Message = Message + Environment.NewLine + "Ptsa write autocurrent ranges failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Ptsa write autocurrent ranges succes!";

            return true;

        }
    }
}
