// Stand-in for Acr.UserDialogs: the dialog interface the app implements (WpfUserDialogs)
// and the prompt, progress and result types its callers use.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null);

        Task<bool> ConfirmAsync(string message, string title = null);

        Task<PromptResult> PromptAsync(PromptConfig config);

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    public interface IProgressDialog : IDisposable
    {
        int PercentComplete { get; set; }
    }

    /// <summary>
    /// This stub has only Gradient; the library's MaskType also has None, Clear and Black.
    /// </summary>
    public enum MaskType
    {
        Gradient
    }

    public enum InputType
    {
        Default,
        DecimalNumber
    }

    public class PromptConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string OkText { get; set; }

        public string CancelText { get; set; }

        public string Placeholder { get; set; }

        public bool IsCancellable { get; set; }

        public InputType InputType { get; set; }

        public int? MaxLength { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string value)
        {
            Ok = ok;
            Value = value;
        }

        public bool Ok { get; }

        public string Value { get; }
    }
}
