/*
 * WPF user control whose layout is defined in its XAML markup.
 */
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory {
    public partial class SP910OILChannel1Control : UserControl {
        public SP910OILChannel1Control() {
            InitializeComponent();
        }
    }
}
