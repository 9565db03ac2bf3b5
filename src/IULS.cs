/*
 * Solves three simultaneous nonlinear equations for ecd, ecu and x by Newton-Raphson iteration. f,
 * g and i are the residuals that must reach zero. The partialDerivative methods estimate their
 * slopes by forward differences with step eps, and jacobian combines the nine slopes. deltaEcd,
 * deltaEcu and deltaX each swap one column of that slope matrix for the residuals, in the pattern
 * of Cramer's rule. newtonRaphsonMethod starts every unknown at 1, subtracts the three corrections
 * together on each pass, and returns {ecd, ecu, x} once no value moves by more than 1e-10. No
 * state is shared: every call recomputes everything from its arguments.
 */
using System;

namespace Strain
{
    public class IULS
    {
        /// <summary>
        /// Compatibility residual: it is zero when ecd*x equals ecu*(h - x). For ecu = 0.003, x =
        /// 30 and h = 100, it is zero at ecd = 0.003*70/30 = 0.007. x = 0 divides by zero and gives
        /// Infinity or NaN.
        /// </summary>
        public static double f(
        double ecd, double ecu, double x, double h)
        {
            return ecd - ecu * (h - x) / x;
        }

        /// <summary>
        /// Residual that the solver drives to zero together with f and i. It is linear in ecd and
        /// ecu, so only its dependence on x is nonlinear. x equal to 0 or to h divides by zero in
        /// the terms that use /x and /(h - x).
        /// </summary>
        public static double g(
        double ec, double es, double br, double t,
        double ecd, double ecu, double x, double h, double b,
        double as2, double d2, double n, double as1, double d1,
        double es1, double es2)
        {
            // Term groups, in order: the ecu-scaled part over depth x, with b across t and br
            // across x - t; the matching ecd-scaled parts over h - x; the as1 group with es1 and
            // the n term at h - x - d1; and the as2 group with es2 and the n term at x - d2.
            return
                -(ecu * ec * b * t * (1 + (x - t) / x) / 2 + ecu * ec * br * (x - t) * (x - t) / (2 * x))
               + ecd * ec * b * t * (1 + (h - x - t) / (h - x)) / 2
               + ecd * ec * br * (h - x - t) * (h - x - t) / (2 * (h - x))
               - (es1 * es * as1 - ecd * n * (h - x - d1) / (h - x))
               - (es2 * es * as2 + ecu * n * (x - d2) / x);
        }

        /// <summary>
        /// Like g, but each term group is weighted by a lever and Mu is subtracted, so a root means
        /// the weighted sum equals Mu. Its parameter order differs from g: b comes before h, zs2
        /// and zs1 follow as2 and as1, and es2 precedes es1.
        /// </summary>
        public static double i(
        double ec,double es,double br,double t,double Mu,
        double ecd, double ecu, double x, double b,double h, double d1, 
        double as2, double zs2, double d2,double n, double as1, double zs1,
        double es2,double es1)
        {
            // Weights: the ecu group by h - d1 - x/3, the ecd groups by (h - x)/3 - d1, the as1
            // group by zs1 and the as2 group by zs2. The leading minus negates the whole ecu
            // product.
            return
                -(ecu * ec * b * t * (1 + (x - t) / x) / 2 + ecu * ec * br * (x - t) * (x - t) / (2 * x))
                *(h - d1 - x / 3) 
                +(ecd * ec * b * t * (1 + (h - x - t) / (h - x)) / 2 
                + ecd * ec * br * (h - x - t) * (h - x - t) / (2 * (h - x))) 
                * ((h - x) / 3 - d1)
                + (es1 * es * as1 - ecd * n * (h - x - d1) / (h - x))* zs1
                - (es2 * es * as2 + ecu * n * (x - d2) / x)*zs2 - Mu;
        }

        //偏微分を求める関数
        public static double partialDerivativeToFWithRespectToEcd(double ecd, double ecu, double x, double h, double eps)
        {
            // Forward difference: the slope is estimated from f at ecd + eps and at ecd, and eps =
            // 0 divides by zero. Because f is linear in ecd and ecu, this slope and the ecu slope
            // match the exact values apart from rounding: 1, and -(h - x)/x (about -2.333 for x =
            // 30, h = 100).
            return (f(ecd + eps, ecu, x, h) - f(ecd, ecu, x, h)) / eps;
        }

        public static double partialDerivativeToFWithRespectToEcu(double ecd, double ecu, double x, double h, double eps)
        {
            return (f(ecd, ecu + eps, x, h) - f(ecd, ecu, x, h)) / eps;
        }

        public static double partialDerivativeToFWithRespectToX(double ecd, double ecu, double x, double h, double eps)
        {
            // f is nonlinear in x, so this slope carries truncation error of order eps, and x +
            // eps must not reach 0.
            return (f(ecd, ecu, x + eps, h) - f(ecd, ecu, x, h)) / eps;
        }

        public static double partialDerivativeToGWithRespectToEcd(
        double ec,double es, double br, double t,double ecd, double ecu, double x, double h, double b,
        double as2, double d2, double n, double as1, double d1,
        double es1, double es2,double eps)
        {
            // g is linear in ecd and ecu, so this slope and the ecu slope are exact up to
            // rounding; only the x slope depends on the choice of eps.
            return (g(ec,es,br,t,ecd + eps, ecu, x, h, b,as2, d2, n, as1, d1, es1, es2) - g(ec,es, br, t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / eps;
        }

        public static double partialDerivativeToGWithRespectToEcu(
        double ec,double es,double br, double t,double ecd, double ecu, double x, double h, double b,
        double as2, double d2, double n, double as1, double d1,
        double es1, double es2,double eps)
        {
            return (g(ec,es,br,t,ecd, ecu + eps, x, h, b,as2, d2, n, as1, d1, es1, es2) - g(ec,es,br,t,ecd, ecu, x, h, b,as2, d2, n, as1, d1, es1, es2)) / eps;
        }

        public static double partialDerivativeToGWithRespectToX(
        double ec,double es, double br, double t,double ecd, double ecu, double x, double h, double b,
        double as2, double d2, double n, double as1, double d1,
        double es1, double es2,double eps)
        {
            // The step to x + eps must not make x or h - x zero, since g divides by both.
            return (g(ec,es,br,t,ecd, ecu, x + eps, h, b,as2, d2, n, as1, d1, es1, es2) - g(ec,es,br,t,ecd, ecu, x, h, b,as2, d2, n, as1, d1, es1, es2)) / eps;
        }

        /// <summary>
        /// Takes es1 before es2, as partialDerivativeToIWithRespectToX does, while
        /// partialDerivativeToIWithRespectToEcu takes es2 before es1, like i. Each caller passes
        /// them in the order of the method it calls, so reordering any signature means updating
        /// every call.
        /// </summary>
        public static double partialDerivativeToIWithRespectToEcd(
        double ec, double es, double br, double t, double Mu,
        double ecd, double ecu, double x, double b, double h, double d1,
        double as2, double zs2, double d2, double n, double as1, double zs1,
        double es1, double es2, double eps)
        {
            // i is evaluated twice per slope, here at ecd + eps and at ecd. Because i is linear in
            // ecd, the difference is its exact coefficient apart from rounding.
            return (i(ec,es,br,t,Mu, ecd + eps, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec, es, br, t,Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }

        public static double partialDerivativeToIWithRespectToEcu(
        double ec, double es, double br, double t, double Mu,
        double ecd, double ecu, double x, double b, double h, double d1,
        double as2, double zs2, double d2, double n, double as1, double zs1,
        double es2, double es1, double eps)
        {
            return (i(ec,es,br,t,Mu, ecd, ecu + eps, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec,es,br,t,Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }

        public static double partialDerivativeToIWithRespectToX(
        double ec,double es,double br ,double t,double Mu,
        double ecd, double ecu, double x, double b, double h, double d1, 
        double as2, double zs2, double d2, double n, double as1, double zs1,
        double es1, double es2, double eps)
        {
            return (i(ec,es ,br, t, Mu, ecd, ecu, x + eps, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) - i(ec, es, br, t,Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / eps;
        }

        //jacobian関数
        public static double jacobian(
        double ec,double es,double br,double t,double Mu,
        double ecd, double ecu, double x, double h, double b,double as2, 
        double d2, double n, double as1, double d1,
        double es1, double es2, double zs1, double zs2, double eps)
        {
            // Rows are the residuals f, g, i and columns are the unknowns ecd, ecu, x. The deltas
            // rely on this layout, since each replaces one column.
            double[,] array = new double[3, 3];
            array[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            array[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            array[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            array[1, 0] = partialDerivativeToGWithRespectToEcd(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 2] = partialDerivativeToGWithRespectToX(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, br, t,Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            array[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es,br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            array[2, 2] = partialDerivativeToIWithRespectToX(ec, es, br, t,Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);

            // Returns the scalar from NewtonRaphson.determinantsOfMatrixSize3By3, not the matrix.
            // The deltas divide by it, so a zero value yields Infinity or NaN corrections.
            return NewtonRaphson.determinantsOfMatrixSize3By3(array);
        }

        //ひずみと中立軸深さの修正量を求める関数
        public static double deltaEcd(
        double ec, double es, double br, double t,double Mu,
        double ecd, double ecu, double x, double h, double b, double as2, 
        double d2, double n, double as1, double d1,
        double es1, double es2, double zs1, double zs2, double eps)
        {
            // Column 0 (the ecd slopes) is replaced by the residuals f, g, i, and dividing by
            // jacobian gives the ecd part of the Newton step. jacobian is recomputed inside each
            // of the three deltas, so one Newton pass evaluates it three times.
            double[,] array = new double[3, 3];
            array[0, 0] = f(ecd, ecu, x, h);
            array[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            array[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            array[1, 0] = g(ec, es, br, t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2); 
            array[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es, br, t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 2] = partialDerivativeToGWithRespectToX(ec, es, br, t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[2, 0] = i(ec, es, br, t, Mu, ecd, ecu, x, b,  h, d1,as2, zs2, d2, n, as1, zs1, es2, es1); 
            array[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            array[2, 2] = partialDerivativeToIWithRespectToX(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return NewtonRaphson.determinantsOfMatrixSize3By3(array)/jacobian(ec, es, br, t, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2,  zs1, zs2, eps);
        }

        public static double deltaEcu(
        double ec, double es, double br, double t, double Mu,
        double ecd, double ecu, double x, double h, double b, double as2, 
        double d2, double n, double as1, double d1,
        double es1, double es2, double zs1, double zs2, double eps)
        {
            // As in deltaEcd, but column 1, the ecu slopes, holds the residuals.
            double[,] array = new double[3, 3];
            array[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            array[0, 1] = f(ecd, ecu, x, h); 
            array[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            array[1, 0] = partialDerivativeToGWithRespectToEcd(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 1] = g(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2); 
            array[1, 2] = partialDerivativeToGWithRespectToX(ec, es, br, t, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps); 
            array[2, 1] = i(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1); 
            array[2, 2] = partialDerivativeToIWithRespectToX(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return NewtonRaphson.determinantsOfMatrixSize3By3(array)/jacobian(ec, es, br, t, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
        }

        public static double deltaX(
        double ec,double es,double br ,double t,double Mu,
        double ecd, double ecu, double x, double h, double b, double as2, 
        double d2, double n, double as1, double d1,
        double es1, double es2, double zs1, double zs2, double eps)
        {
            // As in deltaEcd, but column 2, the x slopes, holds the residuals.
            double[,] array = new double[3, 3];
            array[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            array[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            array[0, 2] = f(ecd, ecu, x, h); 
            array[1, 0] = partialDerivativeToGWithRespectToEcd(ec,es,br,t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 1] = partialDerivativeToGWithRespectToEcu(ec, es,br,t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            array[1, 2] = g(ec, es, br, t,ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2); 
            array[2, 0] = partialDerivativeToIWithRespectToEcd(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            array[2, 1] = partialDerivativeToIWithRespectToEcu(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            array[2, 2] = i(ec, es, br, t, Mu, ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            return NewtonRaphson.determinantsOfMatrixSize3By3(array)/jacobian(ec, es, br, t, Mu, ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
        }

        public static double[] newtonRaphsonMethod(
        double ec, double es, double br, double t, double Mu, 
        double h, double b, double as2, 
        double d2, double n, double as1, double d1,
        double es1, double es2, double zs1, double zs2, double eps)
        {
            // Result slots: 0 is ecd, 1 is ecu, 2 is x.
            double[] ecdcux = new double[3];
            // Absolute tolerance on the change of each unknown, not on the residuals.
            double condition = Math.Pow(10, -10);//近似計算誤差
            int iterations = 0;
            double ecd1 = 1;//仮の下縁ひずみ
            double ecu1 = 1;//仮の上縁ひずみ
            // With x starting at 1, h must differ from 1, or g and i divide by zero at the first
            // step.
            double x1 = 1;//仮の中立軸深さ
            // All three corrections use the same ecd1, ecu1 and x1, so ecd2 must not be written
            // into ecd1 until ecu2 and x2 are computed.
            double ecd2 = ecd1 - deltaEcd(ec, es, br, t, Mu,ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double ecu2 = ecu1 - deltaEcu(ec, es, br, t, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double x2 = x1 - deltaX(ec, es, br, t, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            // Continues while any unknown moved more than the tolerance. A NaN step makes every
            // comparison false, so the loop ends and NaN values are returned instead of an
            // exception.
            while (Math.Abs(ecd2 - ecd1) > condition || Math.Abs(ecu2 - ecu1) > condition || Math.Abs(x2 - x1) > condition)
            {
                // The first step is taken before the loop, so 1001 steps run before the 1001st
                // loop pass throws.
                if (++iterations > 1000) throw new ArithmeticException("Newton-Raphson did not converge in 1000 iterations");
                ecd1 = ecd2;
                ecu1 = ecu2;
                x1 = x2;
                ecd2 = ecd1 - deltaEcd(ec, es, br, t, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                ecu2 = ecu1 - deltaEcu(ec, es, br, t, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                x2 = x1 - deltaX(ec, es, br, t, Mu, ecd1, ecu1, x1, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            }
            // The returned values come from the last step, which moved each unknown by at most
            // 1e-10.
            ecdcux[0] = ecd2;
            ecdcux[1] = ecu2;
            ecdcux[2] = x2;
            return ecdcux;
        } 

    }

}
