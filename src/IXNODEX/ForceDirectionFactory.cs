/*
 * Converts force values between sign conventions and wraps either a force or an mV/V reading in
 * one XML-serializable value. ForceDirectionFactory turns a sign into a direction, with zero
 * counting as pressure. It also multiplies direction coefficients to flip or zero a value.
 * ForceOrMVpVValue holds FV or MV: parsing tries force first, its properties and operators check
 * FV before MV, and IXNODEXInconsistentDataException is thrown when neither is set. XML reading
 * and writing round-trip through the value's text as given.
 */
using System;

namespace IXNODEX
{
    public static class ForceDirectionFactory
    {
        public static ForceDirection GetFromValue(double val)
        {
            // Zero maps to Pressure, so a 0 reading never reports Tension.
            return val >= 0 ? ForceDirection.Pressure : ForceDirection.Tension;
        }

        public static int GetCoefficient(this ForceDirection dir)
        {
            switch (dir)
            {
                case ForceDirection.Unspecified:    return 0;
                case ForceDirection.Pressure:       return 1;
                case ForceDirection.Tension:        return -1;
                // Any value outside the three named members throws rather than getting a sign.
                default:                            throw new IXNODEXInconsistentDataException("dir");
            }
        }

        public static ForceValue GetInSameDirection(ForceValue value, ForceValue target)
        {
            var val = value;
            // The value is negated only when exactly one of the two is negative, with zero counted
            // as non-negative. For example, 5 N against a target of -2 N gives -5 N, while against
            // 0 N it stays 5 N.
            if((target.Newton < 0) != (val.Newton < 0))
                val *= -1;

            return val;
        }

        /// <summary>
        /// The source is taken as Pressure (coefficient 1), so the factor equals the target's
        /// coefficient.
        /// </summary>
        public static ForceValue GetInDirection(ForceValue val, ForceDirection targetDirection) { return ForceDirectionFactory.GetInDirection(val, ForceDirection.Pressure, targetDirection); }

        public static ForceValue GetInDirection(ForceValue val, ForceDirection sourceDirection, ForceDirection targetDirection)
        {
            return val * ForceDirectionFactory.GetDirectionConversionFactor(sourceDirection, targetDirection);
        }

        public static int GetDirectionConversionFactor(ForceDirection sourceDirection, ForceDirection targetDirection)
        {
            // Same directions give 1 and opposite directions give -1; Unspecified on either side
            // gives 0 and zeroes the result. For example, Tension to Pressure is -1 * 1 = -1.
            return sourceDirection.GetCoefficient() * targetDirection.GetCoefficient();
        }

        
    }

    [Serializable]
    public class ForceOrMVpVValue : System.Xml.Serialization.IXmlSerializable
    {
        public MVpVValue MV { get; private set; }
        public ForceValue FV { get; private set; }

        /// <summary>
        /// Leaves both FV and MV null until ReadXml or ParseFromString fills one; XmlSerializer
        /// needs this constructor.
        /// </summary>
        public ForceOrMVpVValue() { }

        public ForceOrMVpVValue(MVpVValue mv)
        {
            MV = mv;
        }

        public ForceOrMVpVValue(ForceValue fv)
        {
            FV = fv;
        }

        public override string ToString()
        {
            // When both parts are set, the force comes first, joined by a slash; with neither set,
            // the result is null.
            if (this.MV != null)
            {
                if (FV != null)
                    return this.FV.ToString() + "/" + this.MV.ToString();
                else
                    return this.MV.ToString();
            }
            else
            {
                if (FV != null)
                    return this.FV.ToString();
            }
            return null;
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // Empty element text leaves neither part set; the following Read moves the reader past
            // the content.
            string rdr = reader.ReadString();
            if (rdr != null && rdr != "")
                this.ParseFromString(rdr);
            reader.Read();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // StrAsGiven throws when neither part is set, so writing an empty instance fails.
            writer.WriteString(this.StrAsGiven());
        }

        private bool ParseFromString(string s)
        {
            // Force parsing wins, so text accepted by ForceValue.TryFromString is never tried as
            // mV/V; on failure FV is left null before MV is tried.
            this.FV = ForceValue.TryFromString(s);
            if (this.FV != null) return true;
            this.MV = MVpVValue.TryFromString(s);
            if (this.MV != null) return true;
            return false;
        }

        /// <summary>
        /// A null input gives null rather than an empty wrapper, so any wrapper returned here holds
        /// exactly one part.
        /// </summary>
        public static ForceOrMVpVValue Try(ForceValue v)
        {
            if (v == null) return null;
            return new ForceOrMVpVValue(v);
        }

        public static ForceOrMVpVValue Try(MVpVValue v)
        {
            if (v == null) return null;
            return new ForceOrMVpVValue(v);
        }

        /// <summary>
        /// Unparseable text gives null here, whereas FromString throws with the text in its
        /// message.
        /// </summary>
        public static ForceOrMVpVValue TryFromString(string s)
        {
            var result = new ForceOrMVpVValue();
            if (!result.ParseFromString(s))
                return null;
            return result;
        }


        public static ForceOrMVpVValue FromString(string s)
        {
            var result = new ForceOrMVpVValue();
            if (!result.ParseFromString(s))
                throw new IXNODEXInconsistentDataException("No force or mV/V value: '" + s + "'");
            return result;
        }

        public string StrAsGiven()
        {
            if (this.FV != null)
                return this.FV.StrAsGiven();
            if (this.MV != null)
                return this.MV.StrAsGiven();
            throw new IXNODEXInconsistentDataException();
        }

        /// <summary>
        /// Returns the force in newtons if FV is set, otherwise the mV/V value.
        /// </summary>
        public double AbsValueInBaseUnit
        {
            get 
            {
                if (this.FV != null)
                    return this.FV.Newton;
                if (this.MV != null)
                    return this.MV.Value;
                throw new IXNODEXInconsistentDataException();
            } 
        }

        public bool Is0
        {
            get
            {
                if (this.FV != null)
                    return this.FV.Is0; 
                if (this.MV != null)
                    return this.MV.Is0; 
                throw new IXNODEXInconsistentDataException();
            } 
        }


        public ForceDirection Direction
        {
            get
            {
                if (this.FV != null)
                    return this.FV.Direction;
                if (this.MV != null)
                    return this.MV.Direction;
                throw new IXNODEXInconsistentDataException();
            } 
        }

     
      
        /// <summary>
        /// Both operands must hold the same kind; adding a force to an mV/V value throws.
        /// </summary>
        public static ForceOrMVpVValue operator+(ForceOrMVpVValue a, ForceOrMVpVValue b)
        {
            if (a.FV != null && b.FV != null)
                return new ForceOrMVpVValue(a.FV + b.FV);
            if (a.MV != null && b.MV != null)
                return new ForceOrMVpVValue(a.MV + b.MV);
            throw new IXNODEXInconsistentDataException();
        }

        public static ForceOrMVpVValue operator-(ForceOrMVpVValue a, ForceOrMVpVValue b)
        {
            if (a.FV != null && b.FV != null)
                return new ForceOrMVpVValue(a.FV - b.FV);
            if (a.MV != null && b.MV != null)
                return new ForceOrMVpVValue(a.MV - b.MV);
            throw new IXNODEXInconsistentDataException();
        }

        /// <summary>
        /// The result keeps the operand's kind, so multiplying by a factor from
        /// GetDirectionConversionFactor flips or zeroes either a force or an mV/V value.
        /// </summary>
        public static ForceOrMVpVValue operator*(ForceOrMVpVValue a, int b)
        {
            if (a.FV != null)
                return new ForceOrMVpVValue(a.FV * b);
            if (a.MV != null)
                return new ForceOrMVpVValue(a.MV * b);
            throw new IXNODEXInconsistentDataException();
        }
    }
}
