using System;

namespace torsaTix.Model
{
    /// <summary>
    /// Least-squares fit of the PTSA advanced calibration. The data are up to ten standards of the product's series, four AD
    /// readings each (T365, S365, T420, S420); a standard not measured reads T365 = 0. The fit is
    /// ppb = gSlope * (S365/T365 - gT1 * S420/T420 - gT2).
    /// </summary>
    public class CMin
    {
        public readonly int modeSP700Serials = 0, modeSP710Serials1 = 1, modeSP710Serials2 = 2, modeSP710Serials3 = 3, modeSP710Serials4 = 4;

        /// <summary>The standards' concentrations (ppb) of each product series, in the order they are measured.</summary>
        private static readonly double[][] Standards =
        {
            new double[] { 0, 20, 40, 60, 80, 100, 120, 140, 160, 200 },
            new double[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 100 },
            new double[] { 0, 25, 50, 75, 100, 125, 150, 175, 200, 250 },
            new double[] { 0, 50, 100, 150, 200, 250, 300, 350, 400, 500 },
            new double[] { 0, 100, 200, 300, 400, 500, 600, 700, 800, 1000 },
        };

        private double _sum = -1;

        public double gSlope, gT1, gT2;

        /// <summary>Fits the standards of the mode's series; 0 when done, -1 when fewer than three standards fit.</summary>
        public int Ptsa(int mode, double[] data)
        {
            var m = new double[3, 4];
            var points = new System.Collections.Generic.List<(double x, double y, double ppb)>();
            for (int i = 0; i < Standards[mode].Length && 4 * i + 3 < data.Length; i++)
            {
                if (data[4 * i] != 0 && data[4 * i + 2] != 0)
                {
                    points.Add((data[4 * i + 1] / data[4 * i], data[4 * i + 3] / data[4 * i + 2], Standards[mode][i]));
                }
            }
            foreach (var (x, y, ppb) in points)
            {
                double[] row = { x, y, 1 };
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        m[r, c] += row[r] * row[c];
                    }
                    m[r, 3] += row[r] * ppb;
                }
            }
            var k = points.Count < 3 ? null : Solve(m);
            if (k == null || k[0] == 0)
            {
                return -1;
            }
            gSlope = k[0];
            gT1 = -k[1] / k[0];
            gT2 = -k[2] / k[0];
            _sum = 0;
            foreach (var (x, y, ppb) in points)
            {
                _sum += Math.Pow(ppb - gSlope * (x - gT1 * y - gT2), 2);
            }
            return 0;
        }

        /// <summary>Residual sum of squares of the last fit; -1 when there is none.</summary>
        public double Sum()
        {
            return _sum;
        }

        /// <summary>Gaussian elimination of the augmented 3x4 system; null when it is singular.</summary>
        private static double[] Solve(double[,] m)
        {
            for (int c = 0; c < 3; c++)
            {
                int p = c;
                for (int r = c + 1; r < 3; r++)
                {
                    if (Math.Abs(m[r, c]) > Math.Abs(m[p, c])) p = r;
                }
                if (Math.Abs(m[p, c]) < 1e-12) return null;
                for (int j = 0; j < 4; j++) (m[c, j], m[p, j]) = (m[p, j], m[c, j]);
                for (int r = 0; r < 3; r++)
                {
                    if (r == c) continue;
                    double f = m[r, c] / m[c, c];
                    for (int j = 0; j < 4; j++) m[r, j] -= f * m[c, j];
                }
            }
            return new[] { m[0, 3] / m[0, 0], m[1, 3] / m[1, 1], m[2, 3] / m[2, 2] };
        }
    }
}
