// Stand-in for ReactiveUI 8.x/9.x ReactiveCommand: the abstract non-generic ReactiveCommand (an ICommand) with the
// static Create/CreateFromTask factories the program calls, and ReactiveCommand<TParam, TResult>, which executes,
// reports IsExecuting, CanExecute and ThrownExceptions, and is an IObservable of its results. Built on System.Reactive.
// As in ReactiveUI, Execute() is cold (runs on subscription); ICommand.Execute subscribes it. An exception with nobody
// listening to ThrownExceptions is written to Trace instead of ending the program.
using System;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ReactiveUI
{
    public abstract class ReactiveCommand : ICommand, IDisposable
    {
        public event EventHandler CanExecuteChanged;

        public abstract IObservable<bool> CanExecute { get; }

        public abstract IObservable<bool> IsExecuting { get; }

        public abstract IObservable<Exception> ThrownExceptions { get; }

        bool ICommand.CanExecute(object parameter)
        {
            return ICommandCanExecute(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            ICommandExecute(parameter);
        }

        public abstract void Dispose();

        protected abstract bool ICommandCanExecute(object parameter);

        protected abstract void ICommandExecute(object parameter);

        protected void OnCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public static ReactiveCommand<Unit, Unit> Create(Action execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return Create<Unit, Unit>(_ => { execute(); return Unit.Default; }, canExecute, outputScheduler);
        }

        public static ReactiveCommand<Unit, TResult> Create<TResult>(Func<TResult> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return Create<Unit, TResult>(_ => execute(), canExecute, outputScheduler);
        }

        public static ReactiveCommand<TParam, Unit> Create<TParam>(Action<TParam> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return Create<TParam, Unit>(p => { execute(p); return Unit.Default; }, canExecute, outputScheduler);
        }

        public static ReactiveCommand<TParam, TResult> Create<TParam, TResult>(Func<TParam, TResult> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return new ReactiveCommand<TParam, TResult>(p => Observable.Return(execute(p)), canExecute, outputScheduler);
        }

        public static ReactiveCommand<Unit, Unit> CreateFromTask(Func<Task> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return new ReactiveCommand<Unit, Unit>(_ => Observable.FromAsync(execute), canExecute, outputScheduler);
        }

        public static ReactiveCommand<Unit, TResult> CreateFromTask<TResult>(Func<Task<TResult>> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return new ReactiveCommand<Unit, TResult>(_ => Observable.FromAsync(execute), canExecute, outputScheduler);
        }

        public static ReactiveCommand<TParam, Unit> CreateFromTask<TParam>(Func<TParam, Task> execute, IObservable<bool> canExecute = null, IScheduler outputScheduler = null)
        {
            return new ReactiveCommand<TParam, Unit>(p => Observable.FromAsync(() => execute(p)), canExecute, outputScheduler);
        }
    }

    public class ReactiveCommand<TParam, TResult> : ReactiveCommand, IObservable<TResult>
    {
        private readonly Func<TParam, IObservable<TResult>> _execute;
        private readonly IScheduler _outputScheduler;
        private readonly ISubject<int> _executing = Subject.Synchronize(new Subject<int>());
        private readonly ISubject<TResult> _results = Subject.Synchronize(new Subject<TResult>());
        private readonly IObservable<bool> _isExecuting;
        private readonly Subject<Exception> _exceptions = new Subject<Exception>();
        private readonly IObservable<bool> _canExecute;
        private readonly IDisposable _canExecuteSubscription;
        private bool _canExecuteValue;

        protected internal ReactiveCommand(Func<TParam, IObservable<TResult>> execute, IObservable<bool> canExecute, IScheduler outputScheduler)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _outputScheduler = outputScheduler ?? RxApp.MainThreadScheduler;
            _isExecuting = _executing
                .Scan(0, (running, change) => running + change)
                .Select(running => running > 0)
                .ObserveOn(_outputScheduler)
                .StartWith(false)
                .DistinctUntilChanged()
                .Replay(1)
                .RefCount();
            _canExecute = (canExecute ?? Observable.Return(true))
                .Catch<bool, Exception>(ex =>
                {
                    Report(ex);
                    return Observable.Return(false);
                })
                .StartWith(false)
                .CombineLatest(_isExecuting, (allowed, busy) => allowed && !busy)
                .DistinctUntilChanged()
                .Replay(1)
                .RefCount();
            _canExecuteSubscription = _canExecute.Subscribe(value =>
            {
                _canExecuteValue = value;
                OnCanExecuteChanged();
            });
        }

        public override IObservable<bool> CanExecute => _canExecute;

        public override IObservable<bool> IsExecuting => _isExecuting;

        public override IObservable<Exception> ThrownExceptions => _exceptions.ObserveOn(_outputScheduler);

        public IObservable<TResult> Execute(TParam parameter = default)
        {
            return Observable.Defer(() =>
                {
                    _executing.OnNext(1);
                    return _execute(parameter);
                })
                .Do(result => _results.OnNext(result))
                .Catch<TResult, Exception>(ex =>
                {
                    Report(ex);
                    return Observable.Throw<TResult>(ex);
                })
                .Finally(() => _executing.OnNext(-1))
                .PublishLast()
                .RefCount()
                .ObserveOn(_outputScheduler);
        }

        public IDisposable Subscribe(IObserver<TResult> observer)
        {
            return _results.ObserveOn(_outputScheduler).Subscribe(observer);
        }

        /// <summary>
        /// This releases only the CanExecute subscription and the exception subject, so _executing
        /// and _results stay open and Execute and Subscribe still run after Dispose; ReactiveUI
        /// also disposes the subject that carries its execution starts and results.
        /// </summary>
        public override void Dispose()
        {
            _canExecuteSubscription.Dispose();
            _exceptions.Dispose();
        }

        protected override bool ICommandCanExecute(object parameter)
        {
            return _canExecuteValue;
        }

        protected override void ICommandExecute(object parameter)
        {
            if (parameter != null && !(parameter is TParam))
            {
                throw new InvalidOperationException($"Command requires parameters of type {typeof(TParam).FullName}, but received {parameter.GetType().FullName}.");
            }
            Execute(parameter == null ? default : (TParam)parameter).Catch(Observable.Empty<TResult>()).Subscribe();
        }

        private void Report(Exception ex)
        {
            if (_exceptions.HasObservers)
            {
                _exceptions.OnNext(ex);
            }
            else
            {
                Trace.TraceError("ReactiveCommand: {0}", ex);
            }
        }
    }
}
