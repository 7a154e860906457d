/*
 * View model for a dialog that lists BLE scan results and lets the user pick one. The caller
 * passes the results in, and the view binds SelectedBleIndex to the chosen row. OkCommand sets
 * DialogResult to true and closes the view through the MvvmCross navigation service. The caller
 * reads DialogResult and SelectedBleIndex once navigation returns. Each setter raises a change
 * notification only when the value actually changes.
 */
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using torsaTix.PC.Messages;
using torsaTix.Rn4020;

namespace torsaTix.PC.ViewModels
{
    public class ConnectBleViewModel : MvxViewModel
    {
        private ScanResult[] _scanResults;
        private bool _dialogResult;
        /// <summary>
        /// Starts at 0, so the first scan result is chosen if the view never changes the selection.
        /// </summary>
        private int _selectedBleIndex;
        private ReactiveCommand _okCommand;

        public ConnectBleViewModel(ScanResult[] scanResults)
        {
            ScanResults = scanResults;
            OkCommand = ReactiveCommand.Create(() =>
            {
                // This is set before Close, so the caller already sees true when the navigation
                // call completes.
                DialogResult = true;
                Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
            });
        }

        public ScanResult[] ScanResults
        {
            get => _scanResults;
            set
            {
                if (Equals(_scanResults, value)) return;
                _scanResults = value;
                RaisePropertyChanged(nameof(ScanResults));
            }
        }

        public bool DialogResult
        {
            get => _dialogResult;
            set
            {
                if (_dialogResult == value) return;
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }

        }

        public int SelectedBleIndex
        {
            get => _selectedBleIndex;
            set
            {
                if (_selectedBleIndex == value) return;
                _selectedBleIndex = value;
                RaisePropertyChanged(nameof(SelectedBleIndex));
            }
        }

        public ReactiveCommand OkCommand
        {
            get => _okCommand;
            set
            {
                if (Equals(_okCommand, value)) return;
                _okCommand = value;
                RaisePropertyChanged(nameof(OkCommand));
            }
        }
    }
}
