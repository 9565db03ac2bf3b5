/*
 * Tests NewtonRaphson: its 3 by 3 determinant, its solution against the transformed-section
 * formulas with one tendon, and an ArithmeticException when equal tendons sit at equal cover.
 */
using System;
using Xunit;

namespace Strain.Tests
{
    public class NewtonRaphsonTests
    {
        [Fact]
        public void DeterminantOf3By3ExpandsAlongFirstRow()
        {
            // Along the first row: 1(0 - 24) - 2(0 - 20) + 3(0 - 5) = -24 + 40 - 15 = 1.
            double[,] a = { { 1, 2, 3 }, { 0, 1, 4 }, { 5, 6, 0 } };
            Assert.Equal(1, NewtonRaphson.determinantsOfMatrixSize3By3(a), 12);
        }

        [Fact]
        public void SolvesThePreTensioningEquations()
        {
            PreTensioningStateTests.AssertTransformedSection(NewtonRaphson.newtonRaphsonMethod(600, 300, 0, 60, 200000.0 / 30000, 1000, 60, 0.005, 0, 0, 0, 1e-8), 0);
        }

        [Fact]
        public void EqualTendonsAtEqualCoverStopWithAnError()
        {
            Assert.Throws<ArithmeticException>(() => NewtonRaphson.newtonRaphsonMethod(600, 300, 1000, 60, 200000.0 / 30000, 1000, 60, 0.005, 0.005, 0, 480, 1e-8));
        }
    }
}
