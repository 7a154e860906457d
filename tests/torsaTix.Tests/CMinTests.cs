using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    public class CMinTests
    {
        [Fact]
        public void PtsaFitFindsTheCurveTheStandardsWereReadOn()
        {
            // SP700 series standards read on ppb = 250 * (S365/T365 - 0.3 * S420/T420 - 0.1); S420/T420 varies so t1 can be told apart
            double[] ppb = { 0, 20, 40, 60, 80, 100, 120, 140, 160, 200 };
            var data = new double[40];
            for (int i = 0; i < 10; i++)
            {
                double y = 0.2 + 0.05 * (i % 3);
                (data[4 * i], data[4 * i + 1], data[4 * i + 2], data[4 * i + 3]) = (10000, 10000 * (ppb[i] / 250 + 0.3 * y + 0.1), 20000, 20000 * y);
            }
            var fit = new CMin();

            Assert.Equal(0, fit.Ptsa(fit.modeSP700Serials, data));
            Assert.Equal(250, fit.gSlope, 6);
            Assert.Equal(0.3, fit.gT1, 6);
            Assert.Equal(0.1, fit.gT2, 6);
            Assert.True(fit.Sum() < 1e-6);
            Assert.Equal(-1, new CMin().Ptsa(0, new double[40]));
        }
    }
}
