// Stand-in for MvvmCross.Platforms.Wpf.Presenters.Attributes: the presentation attribute the views carry
// (parent view, tab heading, divider brush, orientation); it holds the values, nothing reads them yet.
using System;

namespace MvvmCross.Platforms.Wpf.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class WpfUserControlPresentationAttribute : Attribute
    {
        public Type Parent { get; set; }

        public string DividerBrush { get; set; }

        public int Orientation { get; set; }

        public string TabHeading { get; set; }
    }
}
