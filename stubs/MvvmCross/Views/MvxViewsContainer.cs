// Stand-in for MvvmCross.Views: knows which view shows which view model, by [MvxViewFor] or by name (XView for XViewModel).
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxViewsContainer
    {
        void Add(Type viewType);

        Type GetViewType(Type viewModelType);
    }

    public class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _byViewModel = new Dictionary<Type, Type>();
        private readonly Dictionary<string, Type> _byName = new Dictionary<string, Type>();

        public void Add(Type viewType)
        {
            var viewFor = viewType.GetCustomAttribute<MvxViewForAttribute>();
            if (viewFor != null)
            {
                _byViewModel[viewFor.ViewModel] = viewType;
            }
            _byName.TryAdd(viewType.Name, viewType);
        }

        public Type GetViewType(Type viewModelType)
        {
            if (_byViewModel.TryGetValue(viewModelType, out var viewType))
            {
                return viewType;
            }
            var name = viewModelType.Name.EndsWith("Model") ? viewModelType.Name[..^"Model".Length] : viewModelType.Name + "View";
            if (_byName.TryGetValue(name, out viewType))
            {
                return viewType;
            }
            throw new KeyNotFoundException($"No view found for {viewModelType.FullName}");
        }
    }
}
