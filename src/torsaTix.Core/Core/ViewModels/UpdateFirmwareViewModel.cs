using MvvmCross.ViewModels;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Progress of a firmware update, in percent.</summary>
    public abstract class UpdateFirmwareViewModel : MvxViewModel
    {
        /// <summary>False when a factory tab updates the instrument: the image is then sent as a factory update.</summary>
        public bool isUser = true;

        private int _progress;
        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }
    }
}
