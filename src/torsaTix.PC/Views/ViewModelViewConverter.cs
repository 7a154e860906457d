using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using MvvmCross;
using MvvmCross.Views;

namespace torsaTix.PC.Views
{
    /// <summary>Shows a view model by its own view (the views container's, or its nearest base class's), the view model as its DataContext.</summary>
    public class ViewModelViewConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var views = Mvx.Resolve<IMvxViewsContainer>();
            for (var type = value?.GetType(); type != null; type = type.BaseType)
            {
                try
                {
                    var view = (FrameworkElement)Activator.CreateInstance(views.GetViewType(type));
                    view.DataContext = value;
                    return view;
                }
                catch (KeyNotFoundException)
                {
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
