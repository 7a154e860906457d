/*
 * Registers the PC program's own implementations once MvvmCross setup is nearly done. Shared code
 * that resolves IFactoryTabMap, IUserDialogs, IBleDeviceService or IDialogService then gets these.
 */
using Acr.UserDialogs;
using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Core;
using MvvmDialogs;
using Splat;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Core.Services;
using torsaTix.PC.WpfUserDialog;

namespace torsaTix.PC
{
    /// <summary>
    /// MvvmCross setup of the program: the app's own services.
    /// </summary>
    public class Setup : MvxWpfSetup
    {
        protected override void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
            // Each service is one instance created here and shared by every resolver.
            iocProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
            iocProvider.RegisterSingleton<IUserDialogs>(new WpfUserDialogs());
            iocProvider.RegisterSingleton<IBleDeviceService>(new BleDeviceService());
            // The dialog service goes into Splat's locator, not the MvvmCross container, so it
            // must be looked up there.
            Locator.CurrentMutable.RegisterConstant(new DialogService(), typeof(IDialogService));
        }
    }
}
