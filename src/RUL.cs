/*
 * Solves the unknowns ecd, ecu and x by Newton–Raphson so that f, g and i are all zero, with
 * derivatives from forward differences of step eps. Here g uses a single width b over the whole
 * depth, and i subtracts a given Mu, so a root balances g and makes the moment sum equal Mu. The
 * partialDerivative methods feed jacobian and the three Cramer-style delta methods, and
 * newtonRaphsonMethod iterates those deltas from a fixed start. Every method except the empty
 * constructor is static, and no state outlives a call.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace Strain
{
    public class RUL
    {
        /// <summary>
        /// Empty constructor; the class is used only through its static methods.
        /// </summary>
        public RUL()
        {
        }
        public static double f(double ecd, double ecu, double x, double h)
        {
            // Identical to the other f: it is zero when ecd/(h - x) = ecu/x, for example ecd =
            // 0.004 for ecu = 0.001, h = 10 and x = 2.
            return ecd - ecu * (h - x) / x;
        }
        public static double g(double ec, double es, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2)
        {
            // The two width-b terms are triangles of strain: ecu falls to zero over x, and ecd
            // over h - x. The steel terms use es2 minus the strain at depth d2 and es1 plus the
            // strain at h - x - d1. Example: x = 2 and d2 = 1 make the first of these es2 - ecu/2.
            return (ecu * ec * x * b / 2) - (ecd * ec * (h - x) * b / 2) - as2 * es * (es2 - ecu * (x - d2) / x) - as1 * es * (es1 + ecd * (h - x - d1) / (h - x));
        }
        public static double i(double ec, double es, double Mu, double ecd, double ecu, double x, double b, double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es2, double es1)
        {
            // Each term of g is weighted by its lever arm: h - d1 - x/3, (h - x)/3 - d1, zs1 and
            // zs2. Mu is then subtracted, so i = 0 means the weighted sum equals Mu. Here the as1
            // term is added, while in g it is subtracted.
            return (ecu * ec * x * b / 2) * (h - d1 - x / 3) - (ecd * ec * b * (h - x) / 2) * ((h - x) / 3 - d1) + ((es1 + ecd * (h - x - d1) / (h - x)) * es * as1 * zs1) - (es2 - ecu * (x - d2) / x) * es * as2 * zs2 - Mu;
        }
        public static double partialDerivativeToFWithRespectToEcd(double ecd, double ecu, double x, double h, double eps)
        {
            // (f(ecd + eps) - f(ecd)) / eps; because f is linear in ecd, this is 1 up to rounding.
            return (f(ecd + eps, ecu, x, h) - f(ecd, ecu, x, h)) / eps;
        }
        public static double partialDerivativeToFWithRespectToEcu(double ecd, double ecu, double x, double h, double eps)
        {
            // Estimates -(h - x)/x, for example -4 at h = 10 and x = 2.
            return (f(ecd, ecu + eps, x, h) - f(ecd, ecu, x, h)) / eps;
        }
        public static double partialDerivativeToFWithRespectToX(double ecd, double ecu, double x, double h, double eps)
        {
            // Estimates ecu * h / x². Both x + eps and x must stay away from 0 and h.
            return (f(ecd, ecu, x + eps, h) - f(ecd, ecu, x, h)) / eps;
        }
        public static double partialDerivativeToGWithRespectToEcd(double ec, double es, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            // Only ecd is shifted; every other argument reaches g in its declared order.
            return (g(ec, es, ecd + eps, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2) - g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / eps;
        }
        public static double partialDerivativeToGWithRespectToEcu(double ec, double es, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            return (g(ec, es, ecd, ecu + eps, x, h, b, as2, d2, n, as1, d1, es1, es2) - g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / eps;
        }
        public static double partialDerivativeToGWithRespectToX(double ec, double es, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            return (g(ec, es, ecd, ecu, x + eps, h, b, as2, d2, n, as1, d1, es1, es2) - g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / eps;
        }
        /// <summary>
        /// This method takes es1 then es2 but passes them to i as es2, es1, matching i's
        /// declaration.
        /// </summary>
        public static double partialDerivativeToIWithRespectToEcd(double ec, double es, double Mu, double ecd, double ecu, double x, double b, double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es1, double es2, double eps)
        {
            return (i(ec, es, Mu, ecd + eps, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }
        /// <summary>
        /// Here the signature itself lists es2 before es1, the order i uses.
        /// </summary>
        public static double partialDerivativeToIWithRespectToEcu(double ec, double es, double Mu, double ecd, double ecu, double x, double b, double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es2, double es1, double eps)
        {
            return (i(ec, es, Mu, ecd, ecu + eps, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }
        /// <summary>
        /// Same es1-then-es2 signature as the Ecd variant, swapped on the call to i.
        /// </summary>
        public static double partialDerivativeToIWithRespectToX(double ec, double es, double Mu, double ecd, double ecu, double x, double b, double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es1, double es2, double eps)
        {
            return (i(ec, es, Mu, ecd, ecu, x + eps, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }
        /// <summary>
        /// Rows are f, g and i; columns are ecd, ecu and x. Mu is a constant inside i, so it
        /// cancels in every difference of the i row and does not change the slopes apart from
        /// rounding.
        /// </summary>
        public static double jacobian(double ec, double es, double Mu, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            double[,] matrix = new double[3, 3];
            matrix[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            matrix[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            matrix[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            matrix[1, 0] = partialDerivativeToGWithRespectToEcd(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 2] = partialDerivativeToGWithRespectToX(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            matrix[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            matrix[2, 2] = partialDerivativeToIWithRespectToX(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return NewtonRaphson.determinantsOfMatrixSize3By3(matrix);
        }
        /// <summary>
        /// Column 0 is replaced by the residuals. The ratio to jacobian is the ecd correction, and
        /// the caller subtracts it.
        /// </summary>
        public static double deltaEcd(double ec, double es, double Mu, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            double[,] matrix = new double[3, 3];
            matrix[0, 0] = f(ecd, ecu, x, h);
            matrix[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            matrix[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            matrix[1, 0] = g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            matrix[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 2] = partialDerivativeToGWithRespectToX(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[2, 0] = i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            matrix[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            matrix[2, 2] = partialDerivativeToIWithRespectToX(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return NewtonRaphson.determinantsOfMatrixSize3By3(matrix) / jacobian(ec, es, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
        }
        /// <summary>
        /// Column 1 is replaced by the residuals; the ratio gives the ecu correction.
        /// </summary>
        public static double deltaEcu(double ec, double es, double Mu, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            double[,] matrix = new double[3, 3];
            matrix[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            matrix[0, 1] = f(ecd, ecu, x, h);
            matrix[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            matrix[1, 0] = partialDerivativeToGWithRespectToEcd(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 1] = g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            matrix[1, 2] = partialDerivativeToGWithRespectToX(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            matrix[2, 1] = i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            matrix[2, 2] = partialDerivativeToIWithRespectToX(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return NewtonRaphson.determinantsOfMatrixSize3By3(matrix) / jacobian(ec, es, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
        }
        /// <summary>
        /// Column 2 is replaced by the residuals; the ratio gives the x correction.
        /// </summary>
        public static double deltaX(double ec, double es, double Mu, double ecd, double ecu, double x, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            double[,] matrix = new double[3, 3];
            matrix[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            matrix[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            matrix[0, 2] = f(ecd, ecu, x, h);
            matrix[1, 0] = partialDerivativeToGWithRespectToEcd(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            matrix[1, 2] = g(ec, es, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            matrix[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            matrix[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            matrix[2, 2] = i(ec, es, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            return NewtonRaphson.determinantsOfMatrixSize3By3(matrix) / jacobian(ec, es, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
        }
        /// <summary>
        /// Starts at ecd = ecu = x = 1 and returns { ecd, ecu, x }. With h = 1 the first evaluation
        /// divides by h - x = 0.
        /// </summary>
        public static double[] newtonRaphsonMethod(double ec, double es, double Mu, double h, double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            double[] ecdcux = new double[3];
            double condition = Math.Pow(10, -10);
            int iterations = 0;
            double ecd1 = 1;
            double ecu1 = 1;
            double x1 = 1;
            // The first step uses only the starting point, so the loop has a previous iterate to
            // compare against.
            double ecd2 = ecd1 - deltaEcd(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double ecu2 = ecu1 - deltaEcu(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double x2 = x1 - deltaX(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);

            // Continues while any of the three steps exceeds 1e-10 in absolute terms. Any
            // comparison with NaN is false, so NaN values can leave the loop.
            while (Math.Abs(ecd2 - ecd1) > condition | Math.Abs(ecu2 - ecu1) > condition | Math.Abs(x2 - x1) > condition)
            {
                // With the first step outside the loop, at most 1001 steps run before the
                // exception.
                if (++iterations > 1000) throw new ArithmeticException("Newton-Raphson did not converge in 1000 iterations");
                // The old point is shifted first, so all three deltas below read the same point.
                ecd1 = ecd2;
                ecu1 = ecu2;
                x1 = x2;
                ecd2 = ecd1 - deltaEcd(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                ecu2 = ecu1 - deltaEcu(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                x2 = x1 - deltaX(ec, es, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            }

            // The array order ecd, ecu, x matches the order of the unknowns in the Jacobian
            // columns.
            ecdcux[0] = ecd2;
            ecdcux[1] = ecu2;
            ecdcux[2] = x2;

            return ecdcux;
        }
    }
}
