using MvvmCross.ViewModels;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Progress of a firmware update, in percent.</summary>
    public abstract class UpdateFirmwareViewModel : MvxViewModel
    {
        private int _progress;
        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }

        /// <summary>False when a factory tab updates the firmware: the update is then a factory one, whatever the system tab says.</summary>
        public bool isUser { get; set; } = true;
    }
}
