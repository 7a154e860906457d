// Stand-in for MvvmCross (the static Mvx class): the app-wide IoC container and its Resolve shortcut.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; } = new MvxIoCContainer();

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();
    }
}
