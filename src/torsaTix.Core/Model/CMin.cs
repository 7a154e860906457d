using System;

namespace torsaTix.Model
{
    /// <summary>
    /// Least-squares fit of the PTSA model value = slope * (S365/S365di - 1) / (T365/T365di + t1 * X/Xdi) + t2 * (X/Xdi - 1)
    /// to an advanced calibration: rows of (T365, S365, T420, S420) AD, row 0 the DI water, the others the mode's standards.
    /// </summary>
    public class CMin
    {
        public readonly int modeSP700Serials = 0;
        public readonly int modeSP710Serials2 = 2;

        // ppb of each row's standard per mode, and the column used as X (S420 for SP700, T420 for SP710)
        private static readonly double[][] Standards =
        {
            new double[] { 0, 10, 20, 50, 80, 100, 120, 150, 200, 250 }, null,
            new double[] { 0, 5, 10, 20, 40, 60, 80, 100, 150, 200 },
        };

        private double[] _a, _b, _x, _c;

        public float gSlope;
        public float gT1;
        public float gT2;

        /// <summary>Fits slope, t1 and t2; 0 on success, 1 when the data hold too few usable rows.</summary>
        public int Ptsa(int mode, double[] data)
        {
            var std = Standards[mode];
            int xColumn = mode == modeSP700Serials ? 3 : 2;
            if (data[0] <= 0 || data[1] <= 0 || data[xColumn] <= 0)
            {
                return 1;
            }
            var a = new System.Collections.Generic.List<double>();
            var b = new System.Collections.Generic.List<double>();
            var x = new System.Collections.Generic.List<double>();
            var c = new System.Collections.Generic.List<double>();
            for (int i = 1; i < std.Length && 4 * i + 3 < data.Length; i++)
            {
                if (data[4 * i] <= 0 || data[4 * i + 1] <= 0)
                {
                    continue;
                }
                a.Add(data[4 * i] / data[0]);
                b.Add(data[4 * i + 1] / data[1]);
                x.Add(data[4 * i + xColumn] / data[xColumn]);
                c.Add(std[i]);
            }
            if (c.Count < 3)
            {
                return 1;
            }
            _a = a.ToArray(); _b = b.ToArray(); _x = x.ToArray(); _c = c.ToArray();

            double best = double.MaxValue, bestT1 = 0;
            for (double span = 5, step = 0.01; step >= 1e-6; span = 10 * step, step /= 10)
            {
                double centre = bestT1;
                for (double t1 = centre - span; t1 <= centre + span; t1 += step)
                {
                    double r = Residual(t1, out _, out _);
                    if (r < best)
                    {
                        best = r;
                        bestT1 = t1;
                    }
                }
            }
            Residual(bestT1, out double slope, out double t2);
            gSlope = (float)slope;
            gT1 = (float)bestT1;
            gT2 = (float)t2;
            return 0;
        }

        /// <summary>Sum of squared differences between the fitted model and the standards; -1 before a fit.</summary>
        public double Sum()
        {
            if (_c == null)
            {
                return -1;
            }
            double sum = 0;
            for (int i = 0; i < _c.Length; i++)
            {
                double d = gSlope * (_b[i] - 1) / (_a[i] + gT1 * _x[i]) + gT2 * (_x[i] - 1) - _c[i];
                sum += d * d;
            }
            return sum;
        }

        // For a given t1 (the denominators kept positive) the model is linear in slope and t2: solve the 2x2 normal equations.
        private double Residual(double t1, out double slope, out double t2)
        {
            double suu = 0, suv = 0, svv = 0, suc = 0, svc = 0;
            for (int i = 0; i < _c.Length; i++)
            {
                if (_a[i] + t1 * _x[i] <= 0)
                {
                    slope = t2 = 0;
                    return double.MaxValue;
                }
                double u = (_b[i] - 1) / (_a[i] + t1 * _x[i]), v = _x[i] - 1;
                suu += u * u; suv += u * v; svv += v * v; suc += u * _c[i]; svc += v * _c[i];
            }
            double det = suu * svv - suv * suv;
            if (Math.Abs(det) < 1e-12 || double.IsNaN(det))
            {
                slope = t2 = 0;
                return double.MaxValue;
            }
            slope = (suc * svv - svc * suv) / det;
            t2 = (svc * suu - suc * suv) / det;
            double sum = 0;
            for (int i = 0; i < _c.Length; i++)
            {
                double d = slope * (_b[i] - 1) / (_a[i] + t1 * _x[i]) + t2 * (_x[i] - 1) - _c[i];
                sum += d * d;
            }
            return double.IsNaN(sum) ? double.MaxValue : sum;
        }
    }
}
