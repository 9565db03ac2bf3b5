using Xunit;

namespace Strain.Tests
{
    public class PreTensioningStateTests
    {
        // one bottom tendon, moments about it: the concrete's resultant sits at the tendon,
        // 540 below the top, so x (h^2 / 2 - 540 h) = h^3 / 3 - 270 h^2, x = 175
        internal static void AssertResultantAtTendon(double[] r)
        {
            double h = 600, x = 175;
            Assert.Equal(x, r[2], 6);
            Assert.Equal(r[1] * (h - x) / x, r[0], 12);
        }

        [Fact]
        public void SingleTendonPutsResultantAtTendon()
        {
            AssertResultantAtTendon(PreTensioningState.newtonRaphsonMethod(600, 300, 0, 60, 200000.0 / 30000, 1000, 60, 0.005, 0, 0, 0, 1e-8));
        }
    }
}
