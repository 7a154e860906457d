// Stand-in for MvvmCross.Commands MvxAsyncCommand: an ICommand over a Func<Task>, which Execute() starts at once.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public class MvxAsyncCommand : ICommand
    {
        private readonly Func<Task> _execute;

        public MvxAsyncCommand(Func<Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter = null)
        {
            _ = _execute();
        }
    }
}
