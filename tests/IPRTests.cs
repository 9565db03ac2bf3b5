using Xunit;

namespace Strain.Tests
{
    public class IPRTests
    {
        /// <summary>
        /// br = b = 300, so the web fills the flanges and t cannot change the answer.
        /// </summary>
        static double[] Solve(double t)
        {
            // web as wide as the flanges: the section is a rectangle whatever t is
            return IPR.newtonRaphsonMethod(30000, 200000, 300, t, 600, 300, 200, 60, 4e7, 1000, 60, 0.005, 0.005, 0, 480, 1e-8);
        }

        [Fact]
        public void FlangeThicknessDoesNotMatterWhenWebIsAsWideAsFlanges()
        {
            double[] thin = Solve(50), thick = Solve(150);
            Assert.Equal(thin[0], thick[0], 9);
            Assert.Equal(thin[1], thick[1], 9);
            // x is compared to 4 places, the strains to 9.
            Assert.Equal(thin[2], thick[2], 4);
        }

        [Fact]
        public void RectangleMatchesTransformedSection()
        {
            // n = es as1 stiffens both bars alike; only the bottom one is prestressed
            PreTensioningStateTests.AssertTransformedSection(IPR.newtonRaphsonMethod(30000, 200000, 300, 100, 600, 300, 1000, 60, 200000.0 * 1000, 1000, 60, 0.005, 0, 0, 480, 1e-8), 1000);
        }
    }
}
