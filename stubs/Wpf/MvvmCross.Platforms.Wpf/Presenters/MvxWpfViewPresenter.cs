// Stand-in for MvvmCross.Platforms.Wpf.Presenters: shows a view model's view, a Window as a modal
// dialog (Show returns when it is closed), any other view as the content of the root control.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Presenters
{
    public class MvxWpfViewPresenter : IMvxViewPresenter
    {
        private readonly ContentControl _root;
        private readonly IMvxViewsContainer _views;
        private readonly Dictionary<IMvxViewModel, Window> _openWindows = new Dictionary<IMvxViewModel, Window>();

        public MvxWpfViewPresenter(ContentControl root, IMvxViewsContainer views)
        {
            _root = root;
            _views = views;
        }

        public Task<bool> Show(IMvxViewModel viewModel)
        {
            _root.Dispatcher.Invoke(() =>
            {
                var view = (FrameworkElement)Activator.CreateInstance(_views.GetViewType(viewModel.GetType()));
                view.DataContext = viewModel;
                if (view is Window window)
                {
                    var owner = Window.GetWindow(_root);
                    if (owner != null && owner.IsVisible)
                    {
                        window.Owner = owner;
                    }
                    _openWindows[viewModel] = window;
                    try
                    {
                        // This stub always opens the window with ShowDialog, so Show blocks until
                        // the window closes; the MvvmCross WPF presenter shows a window modally
                        // only when its window presentation attribute sets Modal.
                        window.ShowDialog();
                    }
                    finally
                    {
                        _openWindows.Remove(viewModel);
                    }
                }
                else
                {
                    _root.Content = view;
                }
            });
            return Task.FromResult(true);
        }

        public Task<bool> Close(IMvxViewModel viewModel)
        {
            return Task.FromResult(_root.Dispatcher.Invoke(() =>
            {
                if (_openWindows.TryGetValue(viewModel, out var window))
                {
                    window.Close();
                    return true;
                }
                if (_root.Content is FrameworkElement view && view.DataContext == viewModel)
                {
                    _root.Content = null;
                    return true;
                }
                return false;
            }));
        }
    }
}
