using MvvmCross.ViewModels;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The unit chosen for a level sensor's values.</summary>
    public class UnitViewModel : MvxViewModel
    {
        private MetricUnit _metricUnit = MetricUnit.MeterLiter;
        public MetricUnit MetricUnit
        {
            get => _metricUnit;
            set => SetProperty(ref _metricUnit, value);
        }
    }
}
