/*
 * Runs five strain solvers on one 600 by 300 section with 1000 of bar area 60 from the bottom, and
 * prints each returned triple as bottom strain ecd, top strain ecu (five-decimal exponent form)
 * and depth x (three decimals).
 */
using System;

namespace Strain
{
    public class Program
    {
        static void Print(string name, double[] r)
        {
            Console.WriteLine(name + ": ecd = " + r[0].ToString("E5") + ", ecu = " + r[1].ToString("E5") + ", x = " + r[2].ToString("F3"));
        }

        public static void Main()
        {
            double ec = 30000, es = 200000, Mu = 1e8, h = 600, b = 300, br = 100, t = 100, as2 = 0, d2 = 60, n = es / ec, as1 = 1000, d1 = 60, zs1 = 0, zs2 = 480, eps = 1e-8;
            Print("PreTensioningState", PreTensioningState.newtonRaphsonMethod(h, b, as2, d2, n, as1, d1, 0.005, 0, 0, 0, eps));
            Print("NewtonRaphson", NewtonRaphson.newtonRaphsonMethod(h, b, as2, d2, n, as1, d1, 0.005, 0, 0, 0, eps));
            // IPR gets 200 of top bar and 4e7 in the slot the tests fill with es times the bar
            // area, here 200000 times 200.
            Print("IPR", IPR.newtonRaphsonMethod(ec, es, br, t, h, b, 200, d2, 4e7, as1, d1, 0.005, 0.005, zs1, zs2, eps));
            Print("IULS", IULS.newtonRaphsonMethod(ec, es, br, t, Mu, h, b, as2, d2, 0, as1, d1, 0, 0, zs1, zs2, eps));
            Print("RUL", RUL.newtonRaphsonMethod(ec, es, Mu, h, b, as2, d2, n, as1, d1, 0, 0, zs1, zs2, eps));
        }
    }
}
