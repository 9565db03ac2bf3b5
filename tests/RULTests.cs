using Xunit;

namespace Strain.Tests
{
    public class RULTests
    {
        [Fact]
        public void UncrackedRectangleMatchesTransformedSection()
        {
            double ec = 30000, es = 200000, Mu = 1e8, h = 600, b = 300, as1 = 1000, d1 = 60, n = es / ec;
            double[] r = RUL.newtonRaphsonMethod(ec, es, Mu, h, b, 0, 60, n, as1, d1, 0, 0, 0, 480, 1e-8);

            // transformed section, d = h - d1: x = (b h^2 / 2 + n as1 d) / (b h + n as1) = 2160 / 7
            double x = 2160.0 / 7;
            double I = b * x * x * x / 3 + b * (h - x) * (h - x) * (h - x) / 3 + n * as1 * (h - d1 - x) * (h - d1 - x);
            Assert.Equal(x, r[2], 7);
            Assert.Equal(Mu * x / (ec * I), r[1], 10);
            Assert.Equal(Mu * (h - x) / (ec * I), r[0], 10);
        }
    }
}
