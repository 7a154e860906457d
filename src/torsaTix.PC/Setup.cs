using MvvmCross.IoC;
using MvvmCross.Platforms.Wpf.Core;
using torsaTix.Core.DevicePageFactory;

namespace torsaTix.PC
{
    /// <summary>
    /// MvvmCross setup of the program: the app's own services.
    /// </summary>
    public class Setup : MvxWpfSetup
    {
        protected override void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
        }
    }
}
