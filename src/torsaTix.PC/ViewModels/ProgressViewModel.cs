/*
 * Runs a caller-supplied async action on a thread-pool task and passes this view model to it, so
 * the action can report percent, title, status, error code and result through properties that
 * raise change notifications. The cancel command and RunProgress share one cancellation token
 * source. ProgressAction must be set before RunProgress is called, or invoking it throws. Show,
 * Hide and Dispose do nothing.
 */
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using ReactiveUI;
using System;
using System.Threading;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.PC.Properties;

namespace torsaTix.PC.ViewModels
{
    public class ProgressViewModel : MvxViewModel, IProgressDialog, IDisposable
    {

        private int _percentComplete;
        private string _title = Resources.LevelDatalogTab_Str_33_0_0;
        private string _status;
        private int _errorCode;
        private object _resultObject;
        private ReactiveCommand _cancelCommand;
        private Func<ProgressViewModel, Task> _progressAction;
        /// <summary>
        /// Created once and never replaced, so after one cancel the token stays cancelled and a
        /// later RunProgress on the same instance does not start the action.
        /// </summary>
        private CancellationTokenSource _cts = new CancellationTokenSource();

        public ProgressViewModel()
        {
            // IsShowing is get-only and set only here, so it stays true for the instance's
            // lifetime.
            this.IsShowing = true;
            this.CancelCommand = ReactiveCommand.Create(this.CancelAction);
        }

        public void CancelAction()
        {
            this._cts.Cancel();
        }

        public bool IsShowing { get; }

        /// <summary>Cancelled by the cancel command; the progress action's waits take it, so that the running work stops.</summary>
        public CancellationToken CancellationToken => this._cts.Token;

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Dispose()
        {
        }

        public int PercentComplete
        {
            get => this._percentComplete;
            set
            {
                // Each setter returns early on an equal value, so bound views get PropertyChanged
                // only on a real change.
                if (this._percentComplete == value)
                {
                    return;
                }

                this._percentComplete = value;
                this.RaisePropertyChanged(nameof(this.PercentComplete));
            }
        }

        public string Title
        {
            get => this._title;
            set
            {
                // Ordinal comparison; null and null count as equal, so setting null twice raises
                // no notification.
                if (String.Equals(this._title, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._title = value;
                this.RaisePropertyChanged(nameof(this.Title));
            }
        }

        public string Status
        {
            get => this._status;
            set
            {
                if (String.Equals(this._status, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._status = value;
                this.RaisePropertyChanged(nameof(this.Status));
            }
        }

        public int ErrorCode
        {
            get => this._errorCode;
            set
            {
                if (this._errorCode == value)
                {
                    return;
                }

                this._errorCode = value;
                this.RaisePropertyChanged(nameof(this.ErrorCode));
            }
        }

        public object ResultObject
        {
            get => this._resultObject;
            set
            {
                // The static object.Equals handles nulls and otherwise uses the stored value's own
                // Equals override.
                if (Equals(this._resultObject, value))
                {
                    return;
                }

                this._resultObject = value;
                this.RaisePropertyChanged(nameof(this.ResultObject));
            }
        }

        public ReactiveCommand CancelCommand
        {
            get => this._cancelCommand;
            set
            {
                if (Equals(this._cancelCommand, value))
                {
                    return;
                }

                this._cancelCommand = value;
                this.RaisePropertyChanged(nameof(this.CancelCommand));
            }
        }

        public Func<ProgressViewModel, Task> ProgressAction
        {
            get => this._progressAction;
            set
            {
                if (Equals(this._progressAction, value))
                {
                    return;
                }

                this._progressAction = value;
                this.RaisePropertyChanged(nameof(this.ProgressAction));
            }
        }

        public async Task RunProgress()
        {
            try
            {
                // The token passed to Task.Run only stops the action from starting if cancellation
                // came first; stopping a running action depends on it observing CancellationToken.
                // A cancellation that surfaces as TaskCanceledException is swallowed below, and
                // other exceptions propagate to the caller.
                await Task.Run(async () => { await this.ProgressAction(this); }, this._cts.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// Get-only and never assigned, so it is always null.
        /// </summary>
        public bool? DialogResult { get; }
    }
}
