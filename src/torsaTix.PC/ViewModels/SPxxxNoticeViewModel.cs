/*
 * Notice tab whose text starts as the translation found under the "firmware_Notice" key; setting
 * Notice raises change notification only when the text differs.
 */
using torsaTix.Core.ViewModels;
using torsaTix.PC.Helpers;

namespace torsaTix.PC.ViewModels
{
    public class SPxxxNoticeViewModel : TabViewModel
    {
        private string _notice = TranslateHelper.GetString("firmware_Notice");
        public SPxxxNoticeViewModel() : base("Notice")
        {
        }
        public string Notice
        {
            get => _notice;
            set
            {
                if (string.Equals(_notice, value)) return;
                _notice = value;
                RaisePropertyChanged(nameof(Notice));
            }
        }
    }
}
