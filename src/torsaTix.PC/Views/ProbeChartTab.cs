/*
 * Rebuilds the chart model whenever the DataContext changes to a ProbeChartViewModel, and the
 * null-conditional call ignores any other data context.
 */
using System.Windows;
using System.Windows.Controls;
using torsaTix.Core;

namespace torsaTix.PC.Views
{
    public class ProbeChartTab : UserControl
    {
        public ProbeChartTab()
        {
            DataContextChanged += ProbeChartTab_DataContextChanged;
        }

        private void ProbeChartTab_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (DataContext as ProbeChartViewModel)?.CreateChartModel();
        }
    }
}
