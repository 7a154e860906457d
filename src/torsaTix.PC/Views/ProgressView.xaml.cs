/*
 * Only builds the markup; ProgressDialog and WpfUserDialogs.Loading create it with a
 * ProgressViewModel as DataContext.
 */
using System.Windows.Controls;
using System.Windows;

namespace torsaTix.PC.Views
{
    public partial class ProgressView : UserControl
    {
        public ProgressView()
        {
            InitializeComponent();
        }
    }
}
