using Xunit;

namespace Strain.Tests
{
    public class IULSTests
    {
        [Fact]
        public void SymmetricISectionBendsAboutMidDepth()
        {
            double h = 600;
            double[] r = IULS.newtonRaphsonMethod(30000, 200000, 100, 100, 1e8, h, 300, 0, 60, 0, 0, 60, 0, 0, 0, 480, 1e-8);
            Assert.Equal(h / 2, r[2], 6);
            Assert.Equal(r[1], r[0], 12);
        }
    }
}
