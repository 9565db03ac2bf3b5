using Xunit;

namespace Strain.Tests
{
    public class IULSTests
    {
        [Theory]
        [InlineData(0)]
        [InlineData(500)]
        public void SymmetricISectionBendsAboutMidDepth(double area)
        {
            // the same bars top and bottom, n = es area
            double h = 600;
            // The bars sit at 60 and 540, mirror images about 300, so x = h / 2 and the two
            // strains match.
            double[] r = IULS.newtonRaphsonMethod(30000, 200000, 100, 100, 1e8, h, 300, area, 60, 200000 * area, area, 60, 0, 0, 0, 480, 1e-8);
            Assert.Equal(h / 2, r[2], 6);
            Assert.Equal(r[1], r[0], 12);
        }
    }
}
