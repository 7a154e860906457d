using MvvmCross.ViewModels;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Data log view model of the SP-7xx/9xx/3xx tabs, held by the tabs that show the instrument's log.</summary>
    public class Sp7X9XDatalogXFViewModel : MvxViewModel
    {
    }
}
