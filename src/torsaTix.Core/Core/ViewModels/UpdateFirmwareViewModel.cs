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
    }
}
