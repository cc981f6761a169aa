/*
 * Typed parameter values for KCP commands; the ASCII renderer picks each value's wire text by its
 * type, while ToString here gives the name and value for log output.
 */
using System;

namespace IXNODEX.Com
{
    public class KCPCommandBaseParameterString : KCPCommandBaseParameter
    {
        public string Value { get; set; }
        public bool Quoted { get; set; }

        public KCPCommandBaseParameterString(string name, string value, bool quoted)
            : base(name)
        {
            Value = value;
            Quoted = quoted;
        }

        public override string ToString()
        {
            // The log form wraps the value in single quotes, regardless of the Quoted flag used on
            // the wire.
            return Name + "='" + Value + "'";
        }
    }

    public class KCPCommandBaseParameterInt : KCPCommandBaseParameter
    {
        public Int32 Value { get; set; }
        public KCPCommandBaseParameterInt(string name, Int32 value)
            : base(name)
        {
            Value = value;
        }
        public override string ToString()
        {
            return Name + "=" + Value.ToString();
        }
    }

    public class KCPCommandBaseParameterBool01 : KCPCommandBaseParameter
    {
        public Boolean Value { get; set; }
        public KCPCommandBaseParameterBool01(string name, Boolean value)
            : base(name)
        {
            Value = value;
        }
        public override string ToString()
        {
            // Logs True or False, whereas the renderer sends 1 or 0.
            return Name + "=" + Value.ToString();
        }
    }

    public class KCPCommandBaseParameterDouble : KCPCommandBaseParameter
    {
        public double Value { get; set; }
        public KCPCommandBaseParameterDouble(string name, double value)
            : base(name)
        {
            Value = value;
        }
        public override string ToString()
        {
            // Uses the current culture's number format, unlike the rendered form, which always
            // uses a dot.
            return Name + "=" + Value.ToString();
        }
    }

    public class KCPCommandBaseParameterUnit : KCPCommandBaseParameterString
    {
        /// <summary>
        /// Sends the unit's AsString text, unquoted unless quoting is requested.
        /// </summary>
        public KCPCommandBaseParameterUnit(string name, IXNODEX.Core.Units.WeightUnit unit, bool quoted = false)
            : base(name, unit.AsString, quoted)
        {
        }
    }

}
