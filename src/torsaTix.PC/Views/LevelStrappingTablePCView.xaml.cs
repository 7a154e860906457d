using System.Windows;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    /// <summary>The strapping table window: reads the table when shown.</summary>
    public partial class LevelStrappingTablePCView : Window
    {
        public LevelStrappingTablePCView()
        {
            InitializeComponent();
            Loaded += async (s, e) => await ((LevelStrappingTablePCViewModel)DataContext).StartPage();
        }
    }
}
