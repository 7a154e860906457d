/*
 * Fills the two curve pickers with curve numbers at construction, then passes the routed load
 * event and each picker's selection change on to the matching SP910OILFactoryViewModel handler;
 * each pass does nothing when DataContext is another type.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.Model;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP910OIL: SP910OILFactoryViewModel.</summary>
    public partial class SP910OILFactoryView : MvxWpfView
    {
        public SP910OILFactoryView()
        {
            InitializeComponent();
            // One-based curve numbers: a CurveNum of 3 would list 1, 2 and 3; ToArray fixes the
            // list once, at construction.
            Curve24mmCurIndex.ItemsSource = Enumerable.Range(1, SP910OIL_T_OiwPara.CurveNum).ToArray();
            Curve16mmCurIndex.ItemsSource = Enumerable.Range(1, SP910OIL_T_OiwPara.CurveNum).ToArray();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP910OILFactoryViewModel)?.OnLoaded();

        /// <summary>Choosing a curve shows the values read for it.</summary>
        private void Curve24mmCurIndex_SelectionChanged(object sender, SelectionChangedEventArgs e) => (DataContext as SP910OILFactoryViewModel)?.OnCurve24mmSelectionChanged();

        /// <summary>
        /// Same as for the 24 mm picker, for the 16 mm curves.
        /// </summary>
        private void Curve16mmCurIndex_SelectionChanged(object sender, SelectionChangedEventArgs e) => (DataContext as SP910OILFactoryViewModel)?.OnCurve16mmSelectionChanged();
    }
}
