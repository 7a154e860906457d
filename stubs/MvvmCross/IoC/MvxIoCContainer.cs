// Stand-in for MvvmCross (IoC): a container that registers singletons, lazy singletons and types,
// and builds types through their constructors, resolving each parameter from the container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>() where T : class;

        bool TryResolve<T>(out T resolved) where T : class;

        T IoCConstruct<T>() where T : class;

        void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;

        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;

        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;

        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
    }

    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = CanResolve(typeof(T)) ? Resolve<T>() : null;
            return resolved != null;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            Register(typeof(TInterface), () => instance, false);
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            Register(typeof(TInterface), constructor, true);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            Register(typeof(TInterface), () => IoCConstruct(typeof(TType)), true);
        }

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
        {
            Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)), false);
        }

        private void Register(Type type, Func<object> factory, bool singleton)
        {
            if (singleton)
            {
                var lazy = new Lazy<object>(factory);
                factory = () => lazy.Value;
            }
            lock (_lock)
            {
                _factories[type] = factory;
            }
        }

        private bool CanResolve(Type type)
        {
            lock (_lock)
            {
                return _factories.ContainsKey(type);
            }
        }

        private object Resolve(Type type)
        {
            Func<object> factory;
            lock (_lock)
            {
                if (!_factories.TryGetValue(type, out factory))
                {
                    throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
                }
            }
            return factory();
        }

        // The constructor with the most parameters that the container (or a default value) can fill.
        private object IoCConstruct(Type type)
        {
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (parameters.All(p => CanResolve(p.ParameterType) || p.HasDefaultValue))
                {
                    var arguments = parameters.Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue);
                    return constructor.Invoke(arguments.ToArray());
                }
            }
            throw new InvalidOperationException($"No constructor of {type.FullName} can be filled from the container");
        }
    }
}
