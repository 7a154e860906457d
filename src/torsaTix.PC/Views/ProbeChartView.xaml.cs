namespace torsaTix.PC.Views
{
    /// <summary>The corrosion probe's chart tab: the first-commit ProbeChartTab, which makes the chart model, with the latest readings.</summary>
    public partial class ProbeChartView : ProbeChartTab
    {
        public ProbeChartView()
        {
            InitializeComponent();
        }
    }
}
