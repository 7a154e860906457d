/*
 * Abstract base for device pages that update firmware from a binary file. When a page parameter is
 * given, the constructor copies its firmware version into Info and its boot flag into IsBootMode;
 * it always hides the factory controls. Subclasses assign UpdateFirmwareCommand through the
 * protected setter. They call OpenFile to load the file chosen in BinFilePath and pass
 * ProgressAction as the progress callback during the update. Every property setter raises a change
 * notification only when the value actually changes.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Plugin.File;
using torsaTix.Core;
using torsaTix.Core.ViewModels;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.PC.Helpers;

namespace torsaTix.PC.ViewModels
{
    public abstract class FileBootViewModel : SystemXFViewModel
    {
        /// <summary>
        /// Copied from param.IsBoot, and stays false when no parameter is passed.
        /// </summary>
        protected bool IsBootMode;
        private string _binFilePath;
        private string _info;
        private string _binInfo;
        private Visibility _factoryVisibility;
        /// <summary>
        /// FactoryVisibility starts as Collapsed, and nothing in this class changes it or IsFactory
        /// afterwards.
        /// </summary>
        private bool _isFactory;
        private ICommand _updateFirmwareCommand;

        protected FileBootViewModel(ModbusRtuDevice device, DevicePageParameter param, SystemParam system, DevicePageViewModel parentViewModel) : base(device, param, system, parentViewModel)
        {
            FactoryVisibility = Visibility.Collapsed;
            if (param != null)
            {
                Info = param.FwVersion;
                IsBootMode = param.IsBoot;
            }
        }

        public string BinFilePath
        {
            get => _binFilePath;
            set
            {
                if (string.Equals(_binFilePath, value)) return;
                _binFilePath = value;
                RaisePropertyChanged(nameof(BinFilePath));
            }
        }

        public string Info
        {
            get => _info;
            set
            {
                if (string.Equals(_info, value)) return;
                _info = value;
                RaisePropertyChanged(nameof(Info));
            }
        }

        public string BinInfo
        {
            get => _binInfo;
            set
            {
                if (string.Equals(_binInfo, value)) return;
                _binInfo = value;
                RaisePropertyChanged(nameof(BinInfo));
            }
        }

        public Visibility FactoryVisibility
        {
            get => _factoryVisibility;
            set
            {
                if (_factoryVisibility == value) return;
                _factoryVisibility = value;
                RaisePropertyChanged(nameof(FactoryVisibility));
            }
        }

        public bool IsFactory
        {
            get => _isFactory;
            set
            {
                if (_isFactory == value) return;
                _isFactory = value;
                RaisePropertyChanged(nameof(IsFactory));
            }
        }

        public ICommand UpdateFirmwareCommand
        {
            get { return _updateFirmwareCommand; }
            protected set
            {
                if (Equals(_updateFirmwareCommand, value)) return;
                _updateFirmwareCommand = value;
                RaisePropertyChanged(nameof(UpdateFirmwareCommand));
            }
        }

        /// <summary>
        /// Reads the whole file at BinFilePath through the MvvmCross async file store. If the read
        /// fails, it shows a localized error box owned by the main window and returns null, so
        /// callers must check for null before using the bytes.
        /// </summary>
        protected async Task<byte[]> OpenFile()
        {
            var result = await Mvx.Resolve<IMvxFileStoreAsync>().TryReadBinaryFileAsync(BinFilePath);

            if (!result.OperationSucceeded)
            {
                MessageBox.Show(Application.Current.MainWindow, TranslateHelper.GetString("File_Bin_error"), "torsaTix", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            return result.Result;
        }

        /// <summary>
        /// Stores each progress value in UpdateFirmwareViewModel.Progress. Its single int parameter
        /// matches a progress callback, so it can be passed directly to the transfer routine.
        /// </summary>
        protected void ProgressAction(int progress)
        {
            UpdateFirmwareViewModel.Progress = progress;
        }
       
    }
}
