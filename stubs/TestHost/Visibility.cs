// Stand-in for System.Windows.Visibility of WPF's PresentationCore, for the test host only.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }
}
