using MvvmCross.ViewModels;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Piece of the main window's view model that the connection view models are given; the start's MainViewModel joins it.</summary>
    public partial class MainViewModel : MvxViewModel
    {
    }
}
