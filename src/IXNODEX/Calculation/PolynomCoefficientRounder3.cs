/*
 * Chooses how many decimal places each of three coefficients may keep, so that Z0·x³ + Z1·x² +
 * Z2·x shifts only by an uncertainty-scaled amount. calcDigitsForUncertainty derives one digit
 * count per coefficient. CalculateDigitsForUncertainty then rounds with those counts and has
 * checkPosition compare the original and rounded polynomials at six points from fMax/10 to fMax.
 * It throws if any relative deviation reaches the threshold.
 */
using System;

namespace IXNODEX.Calculation
{
    public static class PolynomCoefficientRounder3
    {
        const int polynomDegree = 3;

        /// <summary>
        /// calculates the digits for uncertainty
        /// </summary>
        /// <param name="approxCoefficients"> coefficients of regression polynom</param>
        /// <param name="fMax">maximum specified value</param>
        /// <param name="uAtFMax">calculated uncertainty at fMax</param>
        /// <param name="maxRelChangeFromRoundingOneCoefficient">in relation to ureg maximum permissible change</param>
        /// <returns>array of digits after comma for Z[0]-Z[2]</returns>
        public static int[] CalculateDigitsForUncertainty(double[] approxCoefficients, double fMax, double uAtFMax, double maxRelChangeFromRoundingOneCoefficient = 0.1)
        {
            // wFmax is the relative uncertainty at fMax: uAtFMax 0.5 at fMax 100 gives 0.005.
            var wFmax = uAtFMax / fMax;
            if (approxCoefficients.Length != polynomDegree) throw new IXNODEXNotImplementedException($"Polynom vom Grad {approxCoefficients.Length} nicht unterstützt.");

            // Get all digits
            var digits = new int[]
            {
                calcDigitsForUncertainty(0, approxCoefficients, wFmax, fMax, maxRelChangeFromRoundingOneCoefficient),
                calcDigitsForUncertainty(1, approxCoefficients, wFmax, fMax, maxRelChangeFromRoundingOneCoefficient),
                calcDigitsForUncertainty(2, approxCoefficients, wFmax, fMax, maxRelChangeFromRoundingOneCoefficient)
            };

            // Evaluate rounded coefficients at different values - must not differ by wFmax too much
            var rounded = new double[]
            {
                Math.Round(approxCoefficients[0], digits[0]),
                Math.Round(approxCoefficients[1], digits[1]),
                Math.Round(approxCoefficients[2], digits[2])
            };
            // With wFmax 0.005 and the default share 0.1, each of the six points must deviate by
            // less than 0.0015 relative.
            checkPosition(approxCoefficients, rounded, fMax, wFmax, maxRelChangeFromRoundingOneCoefficient);
            checkPosition(approxCoefficients, rounded, fMax * 3.000 / 4, wFmax, maxRelChangeFromRoundingOneCoefficient);
            checkPosition(approxCoefficients, rounded, fMax * 1.000 / 2, wFmax, maxRelChangeFromRoundingOneCoefficient);
            checkPosition(approxCoefficients, rounded, fMax * 1.000 / 3, wFmax, maxRelChangeFromRoundingOneCoefficient);
            checkPosition(approxCoefficients, rounded, fMax * 1.000 / 4, wFmax, maxRelChangeFromRoundingOneCoefficient);
            checkPosition(approxCoefficients, rounded, fMax * 1.000 / 10, wFmax, maxRelChangeFromRoundingOneCoefficient);

            return digits;
        }

        /// <summary>
        /// The absolute sum equals |polyn(Z, fMax)| / fMax^(3 − zi). Scaled by wFmax and the
        /// allowed share, its negative log10 rounded up gives the digits. For example, 0.0004 gives
        /// 3.4 and so 4 digits, while values of 1 or more give 0.
        /// </summary>
        private static int calcDigitsForUncertainty(
            int zi, double[] Z, double wFmax, double fMax, double maxRelChangeFromRoundingOneCoefficient)
        {
            var absChangeAtFMaxFromRounding = wFmax * maxRelChangeFromRoundingOneCoefficient
                * Math.Abs(Z[0] * Math.Pow(fMax, zi) + Z[1] * Math.Pow(fMax, zi - 1) + Z[2] * Math.Pow(fMax, zi - 2));
            return (int)Math.Max(0, Math.Ceiling(-Math.Log10(absChangeAtFMaxFromRounding)));
		}


        /// <summary>
        /// The deviation is measured relative to the unrounded value v1. Reaching 3·wFmax·share
        /// throws IXNODEXInconsistentDataException, which aborts the whole digit calculation.
        /// </summary>
        private static void checkPosition(double[] Z1, double[] Z2, double pos, double wFmax, double maxRelChangeFromRoundingOneCoefficient)
        {
            var v1 = polyn(Z1, pos);
            var v2 = polyn(Z2, pos);
            var deltaAbs = Math.Abs(v1 - v2);
            var deltaRel = deltaAbs / Math.Abs(v1);

            if (deltaRel >= (wFmax * 3 * maxRelChangeFromRoundingOneCoefficient))
                throw new IXNODEXInconsistentDataException("Fehlerhafte Rundung! -> ITEQ");
        }


        /// <summary>
        /// There is no constant term, so x = 0 gives 0 for finite coefficients.
        /// </summary>
        internal static double polyn(double[] Z, double x)
        {
            return Z[0] * x * x * x + Z[1] * x * x + Z[2] * x;
        }
    }
}
