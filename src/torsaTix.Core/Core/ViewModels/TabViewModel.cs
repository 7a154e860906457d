using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace torsaTix.Core.ViewModels
{
    /// <summary>One tab of a device page: its header, started when it is shown and stopped when it is left.</summary>
    public abstract class TabViewModel : MvxViewModel
    {
        protected TabViewModel(string title)
        {
            Header = title;
        }

        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public virtual Task StartTab()
        {
            return Task.CompletedTask;
        }

        public virtual void StopTab()
        {
        }
    }
}
