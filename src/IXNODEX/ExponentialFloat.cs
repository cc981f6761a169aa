using System;

namespace IXNODEX
{
    /// <summary>
    /// Repräsentiert einen Gleistpunmktwert als FLießkommzahl vereint mit einem Exponenten als ganzer Zahl.
    /// Liegt die GLeistpunktzahl außerhalb der FLießkommagrenzen kann die Zahl noch mittels eines Exponenten
    /// beschrieben werden.
    /// </summary>
    public class ExponentialFloat
    {
        /// <summary>
        /// liefert die Mantisse einer GRleitpunktzahl
        /// </summary>
        /// <param name="d">die zu bestimmende Gleitpunktzahl</param>
        /// <returns>die Mantisse</returns>
        public static int GetMantisse(double d)
        {
            return ExponentialFloat.GetMantisse(d, ExponentialFloat.GetExponent(d));
        }

        /// <summary>
        /// Liefert eine "geeignete" Mantisse für die Gleitpunktzahöl d und dem Exponenten exp.
        /// </summary>
        /// <param name="d"> Gleitpunktzahl</param>
        /// <param name="exp">Exponent</param>
        /// <returns>Mantisse</returns>
        public static int GetMantisse(double d, int exp)
        {
            return (int)Math.Round(d / Math.Pow(10.0, exp), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Liefert einen "geeigneten" Exponenten für die Gleitpunktzahl d
        /// </summary>
        /// <param name="d">Gleitpunktzahl</param>
        /// <returns>Exponent</returns>
        public static int GetExponent(double d)
        {
            int i = -21;
            for (; i < 21; i += 3)
            {
                if (Math.Pow(10.0, i + 3) > Math.Abs(d))
                    break;
            }

            return i;
        }

        /// <summary>
        /// Liefert eine einfache, einindeutige Darstellung der Gleitpunktzahl d. Sehr kleine oder Sehr große
        /// Zahlen werden als Mantisse und dezimalem Exponenten dargestellt.
        /// </summary>
        /// <param name="d">die Gleitpunktzahl</param>
        /// <returns>die Darstellung der Gleitpunktzahl als Zeichenkette</returns>
        public static string ToSimpleString(double d)
        {
            int exp = ExponentialFloat.GetExponent(d);
            if (exp > 20)
                return "infinity";
            double mant = ExponentialFloat.GetMantisse(d, exp);
            return string.Format("{0}*10^{1}", mant, exp);
        }

        /// <summary>
        /// Umkehrung der ToSimpleString() Funktion.
        /// </summary>
        /// <param name="s">eine mittels ToSimpleString erzeute Zeichenkette</param>
        /// <returns>die entsprechende Gleitpunktzahl</returns>
        public static double FromSimpleString(string s)
        {
            s = s.Replace(" ", "");
            string[] split = s.Split(new string[1]{ "*10^" }, StringSplitOptions.None);
            if (split.Length != 2)
                throw new InvalidNumberException();

            double mant = Helper.Numbers.String2Double(split[0]);
            int exp = int.Parse(split[1]);

            return mant * Math.Pow(10.0, exp);
        }
    }
}
