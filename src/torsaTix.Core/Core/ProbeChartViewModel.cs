/*
 * Reads the corrosion probe's readings through its master every ReadingInterval milliseconds while
 * the tab is shown, and plots each reading as a point at the current time, one line per reading.
 * StartTab cancels any earlier loop and runs a new one with its own CancellationTokenSource, and
 * StopTab cancels it, so the loop ends after its current read or delay. ReadReadingsAsync sets
 * Result on every read but creates the chart, adds points and updates Readings only when the read
 * succeeds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using ReactiveUI;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core
{
    /// <summary>The corrosion probe's chart tab: its general and localized corrosion rates and temperature, read at each reading interval.</summary>
    public class ProbeChartViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// In milliseconds, as Task.Delay takes it, so 2000 is two seconds between the end of one
        /// read and the start of the next.
        /// </summary>
        public const int ReadingInterval = 2000;
        /// <summary>
        /// Replaced on each StartTab; cancelling it ends only the loop that created it.
        /// </summary>
        private CancellationTokenSource _reading;

        public ProbeChartViewModel(ModbusRtuDevice device, ProductId id) : base("Chart", device, id)
        {
            ReadCommand = ReactiveCommand.CreateFromTask(ReadReadingsAsync);
        }

        public ReactiveCommand ReadCommand { get; }

        private PlotModel _chartModel;
        public PlotModel ChartModel
        {
            get => _chartModel;
            private set => SetProperty(ref _chartModel, value);
        }

        private float[] _readings;
        /// <summary>The last readings: general rate, localized rate, temperature.</summary>
        public float[] Readings
        {
            get => _readings;
            private set => SetProperty(ref _readings, value);
        }

        private string _result;
        public string Result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        /// <summary>A new chart: time along the bottom, one line per reading.</summary>
        public void CreateChartModel()
        {
            var model = new PlotModel { Title = ProductId.ToString() };
            model.Axes.Add(new DateTimeAxis { Position = AxisPosition.Bottom, StringFormat = "HH:mm:ss" });
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Left });
            foreach (var title in new[] { "General", "Localized", "Temperature" })
            {
                model.Series.Add(new LineSeries { Title = title });
            }
            ChartModel = model;
        }

        /// <summary>Reads the probe's readings and adds them to the chart; "OK!" or "failed".</summary>
        public async Task ReadReadingsAsync()
        {
            // Only a ProbeModbusMaster can read the probe; any other master, or none, gives null
            // and so "failed".
            var values = ModbusRtuMaster is ProbeModbusMaster probe ? await probe.ReadCorrosionReadings() : null;
            Result = values == null ? "failed" : "OK!";
            if (values == null)
            {
                return;
            }
            // The chart is built on the first successful read, so a failed first read leaves
            // ChartModel null.
            if (ChartModel == null)
            {
                CreateChartModel();
            }
            // Every value of one read shares this x value, OxyPlot's double form of the local
            // time.
            double now = DateTimeAxis.ToDouble(DateTime.Now);
            // Value i goes to series i, so the value order (general, localized, temperature) must
            // match the order the series were added in CreateChartModel.
            for (int i = 0; i < values.Length; i++)
            {
                ((LineSeries)ChartModel.Series[i]).Points.Add(new DataPoint(now, values[i]));
            }
            // Passing true makes OxyPlot re-read the series' points before it redraws.
            ChartModel.InvalidatePlot(true);
            Readings = values;
        }

        public override async Task StartTab()
        {
            // Cancelling the previous source stops a loop started earlier, so two loops do not
            // read at once.
            _reading?.Cancel();
            // The loop checks its local copy, so replacing _reading on a later start does not keep
            // an old loop alive.
            var reading = _reading = new CancellationTokenSource();
            while (!reading.IsCancellationRequested)
            {
                await ReadReadingsAsync();
                // ContinueWith swallows the TaskCanceledException the delay throws when it is
                // cancelled, so StopTab ends the loop at the while check instead of faulting
                // StartTab.
                await Task.Delay(ReadingInterval, reading.Token).ContinueWith(t => { });
            }
        }

        public override void StopTab()
        {
            // Null when the tab was never started.
            _reading?.Cancel();
        }
    }
}
