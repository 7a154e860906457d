using System.Windows;
using System.Windows.Data;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP910EXEM (DR1300-FL): SP910EXEMFactoryViewModel.</summary>
    public partial class SP910EXEMFactoryView : MvxWpfView
    {
        public SP910EXEMFactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP910EXEMFactoryViewModel)?.OnLoaded();

        /// <summary>A new curve index shows the curve read for it.</summary>
        private void CurveCurIndex_SourceUpdated(object sender, DataTransferEventArgs e) => (DataContext as SP910EXEMFactoryViewModel)?.OnCurveSelectionChanged();
    }
}
