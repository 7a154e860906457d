/*
 * Backs a WPF prompt dialog built from an Acr.UserDialogs PromptConfig. Text fields are copied
 * from the config, and the config's placeholder decides whether input is allowed and which value
 * is shown. OkCommand reports success by setting DialogResult. Each property raises change
 * notification only when its value actually changes, so bindings see one update per real change.
 */
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using MvvmDialogs;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.ComponentModel;
using torsaTix.PC.Helpers;

namespace torsaTix.PC.ViewModels
{
    public class WpfUserDialogsPromptViewModel : MvxViewModel, IModalDialogViewModel, INotifyPropertyChanged
    {
        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value)) return;
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value)) return;
                _title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        private string _okText;
        public string OkText
        {
            get => _okText;
            set
            {
                if (string.Equals(_okText, value)) return;
                _okText = value;
                RaisePropertyChanged(nameof(OkText));
            }
        }

        private string _cancelText;
        public string CancelText
        {
            get => _cancelText;
            set
            {
                if (string.Equals(_cancelText, value)) return;
                _cancelText = value;
                RaisePropertyChanged(nameof(CancelText));
            }
        }

        private string _placeHolder;
        public string PlaceHolder
        {
            get => _placeHolder;
            set
            {
                if (string.Equals(_placeHolder, value)) return;
                _placeHolder = value;
                RaisePropertyChanged(nameof(PlaceHolder));
            }
        }

        private bool _enableInput;
        public bool EnableInput
        {
            get => _enableInput;
            set
            {
                if (_enableInput == value) return;
                _enableInput = value;
                RaisePropertyChanged(nameof(EnableInput));
            }
        }

        private bool? _dialogResult;
        /// <summary>
        /// Nullable result required by IModalDialogViewModel; it stays null until a command sets
        /// it, and only this class or a subclass can assign it.
        /// </summary>
        public bool? DialogResult
        {
            get => _dialogResult;
            protected set
            {
                if (_dialogResult == value) return;
                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }

        private ReactiveCommand _okCommand;
        public ReactiveCommand OkCommand
        {
            get => _okCommand;
            protected set
            {
                if (Equals(_okCommand, value)) return;
                _okCommand = value;
                RaisePropertyChanged(nameof(OkCommand));
            }
        }



        /// <summary>
        /// config must not be null, and every value goes through the property setters, so each
        /// raises its change notification.
        /// </summary>
        public WpfUserDialogsPromptViewModel(PromptConfig config)
        {
            Message = config.Message;
            Title = config.Title;
            OkText = config.OkText;
            CancelText = config.CancelText;
            // Copied first, then replaced in every case by one of the branches below.
            PlaceHolder = config.Placeholder;

            // Ordinal, case-sensitive comparison: "7" disables input and keeps "7", "low" enables
            // input and shows "4", and any other value, including null or "Low", enables input and
            // shows "10".
            if (config.Placeholder == "7")
            {
                EnableInput = false;
                PlaceHolder = "7";
            }
            else
            {
                EnableInput = true;
                if (config.Placeholder == "low")
                {
                    PlaceHolder = "4";
                }
                else
                {
                    PlaceHolder = "10";
                }
            }

            // Created with no can-execute condition, so the command is always enabled; it only
            // sets DialogResult to true.
            OkCommand = ReactiveUI.ReactiveCommand.Create(() => DialogResult = true);
        }
    }
}
