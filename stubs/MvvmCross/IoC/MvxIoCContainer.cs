// Stand-in for MvvmCross (IoC): a container of singletons, registered by the type they are resolved as.
using System;
using System.Collections.Generic;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;

        bool TryResolve<T>(out T resolved) where T : class;

        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
    }

    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly object _lock = new object();

        public T Resolve<T>() where T : class
        {
            if (!TryResolve(out T resolved))
            {
                // An unregistered type throws InvalidOperationException in this stub, where
                // MvvmCross throws its MvxIoCResolveException.
                throw new InvalidOperationException($"Nothing is registered for {typeof(T).FullName}");
            }
            return resolved;
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            lock (_lock)
            {
                resolved = _singletons.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
            }
            return resolved != null;
        }

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            lock (_lock)
            {
                _singletons[typeof(TInterface)] = instance;
            }
        }
    }
}
