// Stand-in for MvvmCross.Platforms.Wpf.Core: the setup that fills Mvx.IoCProvider with the UI-thread
// dispatcher, the views found in the view assemblies, the presenter, navigation, file store and messenger.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Wpf.Core
{
    public class MvxWpfSetup
    {
        // root: the control whose content shows the current page view (usually the main window).
        public virtual void Initialize(ContentControl root)
        {
            var ioc = Mvx.IoCProvider;
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(new MvxWpfMainThreadDispatcher(root.Dispatcher));

            var views = new MvxViewsContainer();
            var viewTypes = GetViewAssemblies().SelectMany(a => a.GetTypes())
                .Where(t => typeof(FrameworkElement).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
            foreach (var viewType in viewTypes)
            {
                views.Add(viewType);
            }
            ioc.RegisterSingleton<IMvxViewsContainer>(views);
            var presenter = new MvxWpfViewPresenter(root, views);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(presenter));

            var fileStore = new MvxFileStore(AppDomain.CurrentDomain.BaseDirectory);
            ioc.RegisterSingleton<IMvxFileStore>(fileStore);
            ioc.RegisterSingleton<IMvxFileStoreAsync>(fileStore);
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());

            InitializeLastChance(ioc);
        }

        // The assemblies searched for views; the app's own by default.
        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        // Where the app registers its own services.
        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
        }
    }

    public class MvxWpfMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public MvxWpfMainThreadDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void RequestMainThreadAction(Action action) => _dispatcher.Invoke(action);
    }
}
