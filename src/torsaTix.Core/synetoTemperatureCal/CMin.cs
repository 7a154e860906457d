using System;

namespace synetoTemperatureCal
{
    /// <summary>
    /// Calibration fits: PTSA slope/t1/t2 from the advanced calibration points, RTD coefficient A from two readings.
    /// </summary>
    public class CMin
    {
        /// <summary>Standard solution series (ppb) of the SP700 advanced calibration, one per point.</summary>
        public readonly int modeSP700Serials = 0;

        /// <summary>Standard solution series of the SP710 advanced calibration, one per hardware generation.</summary>
        public readonly int modeSP710Serials1 = 1;
        public readonly int modeSP710Serials2 = 2;
        public readonly int modeSP710Serials3 = 3;
        public readonly int modeSP710Serials4 = 4;

        private static readonly double[][] Series =
        {
            new double[] { 0, 10, 20, 40, 60, 80, 100, 120, 150, 200 },
            new double[] { 0, 20, 40, 60, 80, 100, 120, 140, 160, 200 },
            new double[] { 0, 25, 50, 75, 100, 125, 150, 175, 200, 250 },
            new double[] { 0, 30, 60, 90, 120, 150, 180, 210, 240, 300 },
            new double[] { 0, 40, 80, 120, 160, 200, 240, 280, 320, 400 },
        };

        private double _sum = -1;

        public float gSlope;
        public float gT1;
        public float gT2;

        /// <summary>
        /// Least-squares fit of PTSA = slope * (A365 - t1 - t2 * A420) over the points (T365, S365, T420, S420) in data,
        /// with A = log10(T / S); 0 when done, -1 when the points do not determine the fit.
        /// </summary>
        public int Ptsa(int mode, double[] data)
        {
            var ppb = Series[mode];
            var m = new double[3, 4];
            var rows = new double[ppb.Length][];
            for (int i = 0; i < ppb.Length; i++)
            {
                if (data[4 * i] <= 0 || data[4 * i + 1] <= 0 || data[4 * i + 2] <= 0 || data[4 * i + 3] <= 0)
                    return -1;
                rows[i] = new[] { Math.Log10(data[4 * i] / data[4 * i + 1]), 1, Math.Log10(data[4 * i + 2] / data[4 * i + 3]) };
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++)
                        m[r, c] += rows[i][r] * rows[i][c];
                    m[r, 3] += rows[i][r] * ppb[i];
                }
            }
            var x = Solve(m);
            if (x == null || x[0] == 0)
                return -1;
            gSlope = (float)x[0];
            gT1 = (float)(-x[1] / x[0]);
            gT2 = (float)(-x[2] / x[0]);
            _sum = 0;
            for (int i = 0; i < ppb.Length; i++)
            {
                double e = x[0] * rows[i][0] + x[1] + x[2] * rows[i][2] - ppb[i];
                _sum += e * e;
            }
            return 0;
        }

        /// <summary>Residual sum of squares of the last fit; -1 before a fit.</summary>
        public double Sum() => _sum;

        /// <summary>RTD coefficient A of R(t) = R0 (1 + A t + B t²) from R0 and R1 measured at t1.</summary>
        public double resolve_Ra(double R0, double R1, double t1, double B)
        {
            return (R1 / R0 - 1 - B * t1 * t1) / t1;
        }

        private static double[] Solve(double[,] m)
        {
            for (int p = 0; p < 3; p++)
            {
                int best = p;
                for (int r = p + 1; r < 3; r++)
                    if (Math.Abs(m[r, p]) > Math.Abs(m[best, p]))
                        best = r;
                if (Math.Abs(m[best, p]) < 1e-12)
                    return null;
                for (int c = 0; c < 4; c++)
                    (m[p, c], m[best, c]) = (m[best, c], m[p, c]);
                for (int r = 0; r < 3; r++)
                {
                    if (r == p)
                        continue;
                    double f = m[r, p] / m[p, p];
                    for (int c = p; c < 4; c++)
                        m[r, c] -= f * m[p, c];
                }
            }
            return new[] { m[0, 3] / m[0, 0], m[1, 3] / m[1, 1], m[2, 3] / m[2, 2] };
        }
    }
}
