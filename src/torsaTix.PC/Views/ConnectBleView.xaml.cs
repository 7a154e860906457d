/*
 * A plain WPF window whose constructor only loads its XAML markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace torsaTix.PC.Views
{
    public partial class ConnectBleView : Window
    {
        public ConnectBleView()
        {
            InitializeComponent();
        }
    }
}
