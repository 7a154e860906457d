using System.Windows;

namespace torsaTix.PC
{
    public partial class App : Application
    {
    }
}
