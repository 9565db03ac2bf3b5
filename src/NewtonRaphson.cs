/*
 * Solves the three equations f, g and i from PreTensioningState for the unknowns ecd, ecu and x
 * with Newton's method, approximating every partial derivative by a forward difference of step
 * eps. Each Newton step comes from Cramer's rule. jacobian returns the determinant of the nine
 * partials, and deltaEcd, deltaEcu and deltaX each put the residuals (f, g, i) into one column of
 * that matrix and divide its determinant by the Jacobian determinant. newtonRaphsonMethod starts
 * from (1, 1, 1) and subtracts the three deltas until no component moves by more than 1e-10, then
 * returns [ecd, ecu, x]. No state is kept between calls; everything is recomputed from the
 * parameters.
 */
using System;

namespace Strain
{
    public class NewtonRaphson
    {
        #region Methods
        /// <summary>
        /// Determinant of the 2x2 matrix [[a, b], [c, d]]; for a=1, b=2, c=3, d=4 it gives 1*4 -
        /// 2*3 = -2.
        /// </summary>
        public static double determinantsOfMatrixSize2By2(double a, double b, double c, double d)
        {
            return a * d - b * c;
        }

        /// <summary>
        /// Expands along the first row: each entry of row 0 times the 2x2 minor left after deleting
        /// its row and column, with signs +, -, +. Only indices 0..2 are read, so the array must be
        /// at least 3x3. For the identity matrix the result is 1*1 - 0 + 0 = 1.
        /// </summary>
        public static double determinantsOfMatrixSize3By3(double[,] a)
        {
            return (a[0, 0] * determinantsOfMatrixSize2By2(a[1, 1], a[1, 2], a[2, 1], a[2, 2])
                - a[0, 1] * determinantsOfMatrixSize2By2(a[1, 0], a[1, 2], a[2, 0], a[2, 2])
                + a[0, 2] * determinantsOfMatrixSize2By2(a[1, 0], a[1, 1], a[2, 0], a[2, 1]));
        }

        //Partialderivative f'(Ed;Eu;x) w.r.t. Ed
        public static double partialDerivativeToFWithRespectToEcd(double ecd, double ecu, double x, double h, double eps)
        {
            // One-sided forward difference (f(ecd + eps) - f(ecd)) / eps. f is linear in ecd, so
            // this is 1 up to rounding for any non-zero eps, while eps = 0 gives 0/0 = NaN.
            return (PreTensioningState.f(ecd + eps, ecu, x, h) - PreTensioningState.f(ecd, ecu, x, h)) / (eps);
        }

        //Partialderivative f'(Ed;Eu;x) w.r.t. Eu
        public static double partialDerivativeToFWithRespectToEcu(double ecd, double ecu, double x, double h, double eps)
        {
            // f is also linear in ecu, so this yields -(h - x)/x up to rounding; with h = 3 and x
            // = 1 that is -2.
            return (PreTensioningState.f(ecd, ecu + eps, x, h) - PreTensioningState.f(ecd, ecu, x, h)) / (eps);
        }

        //Partialderivative f'(Ed;Eu;x) w.r.t. x
        public static double partialDerivativeToFWithRespectToX(double ecd, double ecu, double x, double h, double eps)
        {
            // f is nonlinear in x, so this partial carries a truncation error of order eps. The
            // shifted point x + eps must not be 0, because f divides by it.
            return (PreTensioningState.f(ecd, ecu, x + eps, h) - PreTensioningState.f(ecd, ecu, x, h)) / (eps);
        }

        //Partialderivative g(Ed;Eu;x) w.r.t. Ed
        public static double partialDerivativeToGWithRespectToEcd(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            // Only ecd is shifted by eps; the section values are passed to g unchanged and in g's
            // own parameter order.
            return (PreTensioningState.g(ecd + eps, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2) 
                - PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / (eps);
        }

        //Partialderivative g(Ed;Eu;x) w.r.t. Eu
        public static double partialDerivativeToGWithRespectToEcu(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            // g is linear in ecu, so this equals its ecu coefficient x*b/2 + as2*n*(x - d2)/x up
            // to rounding.
            return (PreTensioningState.g(ecd, ecu + eps, x, h, b, as2, d2, n, as1, d1, es1, es2) 
                - PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / (eps);
        }

        //Partialderivative g(Ed;Eu;x) w.r.t. x
        public static double partialDerivativeToGWithRespectToX(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double eps)
        {
            // g divides by x and by h - x, so both x + eps and h - x - eps must be non-zero at the
            // shifted point.
            return (PreTensioningState.g(ecd, ecu, x + eps, h, b, as2, d2, n, as1, d1, es1, es2) 
                - PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2)) / (eps);
        }

        //Partialderivative i(Ed;Eu;x) w.r.t. Ed
        public static double partialDerivativeToIWithRespectToEcd(double ecd, double ecu, double x, double b,
            double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es1, double es2, double eps)
        {
            // i lists es2 before es1, so the values are handed over as es2, es1 to land in
            // matching parameters; i is linear in ecd, so eps affects only rounding here.
            return (PreTensioningState.i(ecd + eps, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) 
                - PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / (eps);
        }

        //Partialderivative i(Ed;Eu;x) w.r.t. Eu
        public static double partialDerivativeToIWithRespectToEcu(double ecd, double ecu, double x, double b,
            double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es2, double es1, double eps)
        {
            // This method itself declares es2 before es1, and every caller in this class passes
            // them positionally in that order.
            return (PreTensioningState.i(ecd, ecu + eps, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) 
                - PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / (eps);
        }

        //Partialderivative i(Ed;Eu;x) w.r.t. x
        public static double partialDerivativeToIWithRespectToX(double ecd, double ecu, double x, double b,
            double h, double d1, double as2, double zs2, double d2, double n, double as1, double zs1, double es1, double es2, double eps)
        {
            // The only i partial with truncation error, since i is nonlinear in x.
            return (PreTensioningState.i(ecd, ecu, x + eps, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1) 
                - PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1)) / (eps);
        }

        //Jacobian-Matrix
        public static double jacobian(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            // Returns only the determinant, not the matrix: rows hold the partials of f, g and i,
            // columns the derivatives with respect to ecd, ecu and x. zs1 and zs2 reach only the i
            // row. It is the denominator of all three deltas, so a zero value leaves the Newton
            // step undefined.
            double[,] temp = new double[3, 3];
            temp[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            temp[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            temp[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            temp[1, 0] = partialDerivativeToGWithRespectToEcd(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 1] = partialDerivativeToGWithRespectToEcu(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 2] = partialDerivativeToGWithRespectToX(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[2, 0] = partialDerivativeToIWithRespectToEcd(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            temp[2, 1] = partialDerivativeToIWithRespectToEcu(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            temp[2, 2] = partialDerivativeToIWithRespectToX(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return (determinantsOfMatrixSize3By3(temp));
        }

        //deltaEcd
        public static double deltaEcd(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            // Cramer's rule for the Newton step J·Δ = (f, g, i): the residuals replace column 0,
            // so this determinant divided by det J is the ecd component of Δ, which the caller
            // subtracts from ecd.
            double[,] temp = new double[3, 3];
            temp[0, 0] = PreTensioningState.f(ecd, ecu, x, h);
            temp[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            temp[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            temp[1, 0] = PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            temp[1, 1] = partialDerivativeToGWithRespectToEcu(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 2] = partialDerivativeToGWithRespectToX(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[2, 0] = PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            temp[2, 1] = partialDerivativeToIWithRespectToEcu(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            temp[2, 2] = partialDerivativeToIWithRespectToX(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            // The Jacobian determinant is rebuilt here, so one iteration computes it three times,
            // once per delta; a zero determinant makes this quotient infinite or NaN.
            return (determinantsOfMatrixSize3By3(temp) / jacobian(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps));
        }

        //deltaEcu
        public static double deltaEcu(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            // Same construction as deltaEcd with the residuals in column 1, giving the ecu
            // component of the step.
            double[,] temp = new double[3, 3];
            temp[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            temp[0, 1] = PreTensioningState.f(ecd, ecu, x, h);
            temp[0, 2] = partialDerivativeToFWithRespectToX(ecd, ecu, x, h, eps);
            temp[1, 0] = partialDerivativeToGWithRespectToEcd(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 1] = PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            temp[1, 2] = partialDerivativeToGWithRespectToX(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[2, 0] = partialDerivativeToIWithRespectToEcd(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            temp[2, 1] = PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            temp[2, 2] = partialDerivativeToIWithRespectToX(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            return (determinantsOfMatrixSize3By3(temp) / jacobian(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps));
        }

        //deltaX
        public static double deltaX(double ecd, double ecu, double x, double h,
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            // Residuals in column 2 give the x component of the step.
            double[,] temp = new double[3, 3];
            temp[0, 0] = partialDerivativeToFWithRespectToEcd(ecd, ecu, x, h, eps);
            temp[0, 1] = partialDerivativeToFWithRespectToEcu(ecd, ecu, x, h, eps);
            temp[0, 2] = PreTensioningState.f(ecd, ecu, x, h);
            temp[1, 0] = partialDerivativeToGWithRespectToEcd(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 1] = partialDerivativeToGWithRespectToEcu(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, eps);
            temp[1, 2] = PreTensioningState.g(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2);
            temp[2, 0] = partialDerivativeToIWithRespectToEcd(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es1, es2, eps);
            temp[2, 1] = partialDerivativeToIWithRespectToEcu(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1, eps);
            temp[2, 2] = PreTensioningState.i(ecd, ecu, x, b, h, d1, as2, zs2, d2, n, as1, zs1, es2, es1);
            return (determinantsOfMatrixSize3By3(temp) / jacobian(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps));
        }

        //Newton-Raphson-Algorithm
        public static double[] newtonRaphsonMethod(double h, 
            double b, double as2, double d2, double n, double as1, double d1, double es1, double es2, double zs1, double zs2, double eps)
        {
            // Receives the solution in the order ecd, ecu, x.
            double[] tempEds = new double[3];
            // Absolute tolerance applied to each component's change between successive iterates,
            // not to the residuals f, g and i.
            double error = Math.Pow(10, -10);
            int iterations = 0;
            double ecd = 1.0;
            double ecu = 1.0;
            // Starting at x = 1 keeps the divisions by x finite, but f, g and i also divide by h -
            // x, so h equal to 1 makes the first evaluation divide by zero.
            double x = 1.0; // avoid /0 error
            // The first step is taken before the loop so the condition has two iterates to
            // compare. All three deltas are evaluated at the same old point, which is why the new
            // values go into separate variables.
            double eCurrent = ecd - deltaEcd(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double uCurrent = ecu - deltaEcu(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            double xCurrent = x - deltaX(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);

            // Continues while any component still moves by more than error. Any comparison with
            // NaN is false, so a NaN component never keeps the loop running by itself and can be
            // returned.
            while (Math.Abs(eCurrent - ecd) > error || Math.Abs(uCurrent - ecu) > error || Math.Abs(xCurrent - x) > error)
            {
                // The counter rises before each further step, so at most 1000 steps follow the
                // initial one before the exception.
                if (++iterations > 1000) throw new ArithmeticException("Newton-Raphson did not converge in 1000 iterations");
                // The old point is replaced only after the test, so the three deltas below again
                // share one point.
                ecd = eCurrent;
                ecu = uCurrent;
                x = xCurrent;
                eCurrent = ecd - deltaEcd(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                uCurrent = ecu - deltaEcu(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
                xCurrent = x - deltaX(ecd, ecu, x, h, b, as2, d2, n, as1, d1, es1, es2, zs1, zs2, eps);
            }
            tempEds[0] = eCurrent;
            tempEds[1] = uCurrent;
            tempEds[2] = xCurrent;
            return (tempEds);
        }
        #endregion
    }
}
