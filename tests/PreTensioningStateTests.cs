using System;
using Xunit;

namespace Strain.Tests
{
    public class PreTensioningStateTests
    {
        // the tendon's force P = n as1 es1 (in units of Ec) acts on the transformed section: b h, n as1 at 540 and n as2 at 60
        // below the top; top strain P / A - P e yc / I (compression positive), bottom strain -(P / A + P e (h - yc) / I) (tension positive)
        internal static void AssertTransformedSection(double[] r, double as2)
        {
            // P = 6.67 * 1000 * 0.005, about 33.3; with as2 = 0, A = 180000 + 6667 = 186667.
            double h = 600, b = 300, n = 200000.0 / 30000, as1 = 1000, P = n * as1 * 0.005, A = b * h + n * (as1 + as2);
            // With as2 = 0, yc = 57.6e6 / 186667, about 308.57, so e is about 231.43.
            double yc = (b * h * h / 2 + n * (as1 * 540 + as2 * 60)) / A, e = 540 - yc;
            // The bars add only parallel-axis terms, with no inertia of their own.
            double I = b * h * h * h / 12 + b * h * (h / 2 - yc) * (h / 2 - yc) + n * (as1 * e * e + as2 * (yc - 60) * (yc - 60));
            double ecu = P / A - P * e * yc / I, ecd = -(P / A + P * e * (h - yc) / I);
            Assert.Equal(ecd, r[0], 12);
            Assert.Equal(ecu, r[1], 12);
            // The profile runs from ecu at the top to -ecd at the bottom and crosses zero at h ecu
            // / (ecu + ecd).
            Assert.Equal(h * ecu / (ecu + ecd), r[2], 6);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1000)]
        public void TendonForceActsOnTransformedSection(double as2)
        {
            // The expected values take no zs1 or zs2, so only the tendon force enters.
            AssertTransformedSection(PreTensioningState.newtonRaphsonMethod(600, 300, as2, 60, 200000.0 / 30000, 1000, 60, 0.005, 0, 0, 480, 1e-8), as2);
        }

        [Fact]
        public void EqualTendonsAtEqualCoverStopWithAnError()
        {
            // the section is compressed evenly: no neutral axis for x to converge to
            Assert.Throws<ArithmeticException>(() => PreTensioningState.newtonRaphsonMethod(600, 300, 1000, 60, 200000.0 / 30000, 1000, 60, 0.005, 0.005, 0, 480, 1e-8));
        }
    }
}
