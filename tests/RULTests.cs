using System;
using Xunit;

namespace Strain.Tests
{
    public class RULTests
    {
        [Theory]
        [InlineData(0)]
        [InlineData(500)]
        public void UncrackedRectangleMatchesTransformedSection(double as2)
        {
            double ec = 30000, es = 200000, Mu = 1e8, h = 600, b = 300, as1 = 1000, d1 = 60, d2 = 60, n = es / ec;
            // es1 = es2 = 0 leaves Mu as the only load; zs2 = h - d1 - d2 = 480.
            double[] r = RUL.newtonRaphsonMethod(ec, es, Mu, h, b, as2, d2, n, as1, d1, 0, 0, 0, h - d1 - d2, 1e-8);

            // transformed section, d = h - d1: x = (b h^2 / 2 + n as1 d + n as2 d2) / (b h + n as1 + n as2), 2160 / 7 without as2
            double x = (b * h * h / 2 + n * as1 * (h - d1) + n * as2 * d2) / (b * h + n * as1 + n * as2);
            // Each concrete part about the axis gives b y^3 / 3, and each bar n A times its
            // distance squared.
            double I = b * x * x * x / 3 + b * (h - x) * (h - x) * (h - x) / 3 + n * as1 * (h - d1 - x) * (h - d1 - x) + n * as2 * (x - d2) * (x - d2);
            Assert.Equal(x, r[2], 7);
            // Curvature is Mu / (ec I), so the top strain is that times x.
            Assert.Equal(Mu * x / (ec * I), r[1], 10);
            // The bottom strain is the same curvature times h - x.
            Assert.Equal(Mu * (h - x) / (ec * I), r[0], 10);
        }

        [Fact]
        public void EqualTendonsAtEqualCoverWithoutMomentStopWithAnError()
        {
            // the section is compressed evenly: no neutral axis for x to converge to
            Assert.Throws<ArithmeticException>(() => RUL.newtonRaphsonMethod(30000, 200000, 0, 600, 300, 1000, 60, 200000.0 / 30000, 1000, 60, 0.005, 0.005, 0, 480, 1e-8));
        }
    }
}
