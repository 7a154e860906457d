using System.Windows;

namespace torsaTix.PC
{
    /// <summary>The program's window: its content is the view the presenter shows (MainView).</summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
