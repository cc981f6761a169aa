/*
 * Describes one argument of a device operation by its name, a mode and an optional value pattern,
 * which can also be read and written as text; Clone gives a copy with its own pattern.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    [Serializable()]
    public class DeviceOperationArgumentSpec
    {
        public string ParameterName { get; set; }

        private DeviceOperationArgumentSpecModes _mode;
        public DeviceOperationArgumentSpecModes Mode { get { return _mode; } set { _mode = value; } }

        public OutputPattern ValuePattern { get; set; }
        public string ValuePatternString
        {
            get { return (ValuePattern == null ? null : ValuePattern.PatternString); }
            // Blank text clears the pattern and any other text builds a new OutputPattern, so the
            // getter returns null whenever no pattern is set.
            set {
                if (value.IsNullOrWhitespace() == true)
                    ValuePattern = null;
                else
                    ValuePattern = new OutputPattern(value, false, false);
            }
        }

        public DeviceOperationArgumentSpec() : base()
        {
            Mode = DeviceOperationArgumentSpecModes.ValuePattern;
        }

        public DeviceOperationArgumentSpec Clone()
        {
            var dupe = (DeviceOperationArgumentSpec)this.MemberwiseClone();
            if (this.ValuePattern != null)
                dupe.ValuePattern = this.ValuePattern.DeepClone();
            return dupe;
        }

        /// <summary>
        /// With name "Target" and no pattern this gives "Target [ValuePattern] = ''", because a
        /// null pattern string joins as empty.
        /// </summary>
        public override string ToString()
        {
            return ParameterName + " [" + Mode.ToString() + "] = '" + ValuePatternString + "'";
        }
    }
}
