/*
 * Holds one named variable of a device instance as a name/value pair, with a shallow copy and a
 * name check that rejects blank names and names containing angle brackets or hash marks.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace IXNODEX.BalanceConnection.Devices
{
    /// <summary>
    /// Variables list in device instance.
    /// </summary>
    [Serializable]
    public class DeviceInstanceVariable
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public DeviceInstanceVariable Clone()
        {
            // MemberwiseClone copies both string references, and since strings are immutable the
            // copy is independent.
            return (DeviceInstanceVariable)this.MemberwiseClone();
        }

        /// <summary>
        /// Checks the variable name that is used as identifier
        /// </summary>
        public static bool IsValidVariableName(string variableName)
        {
            return !variableName.IsNullOrWhitespace() && !variableName.ContainsAnyOf("<", ">", "#"); // Don't allow enclosing marks like "<my var>" or "#myVar#"
        }

        public override string ToString()
        {
            return Name + " = " + Value;
        }

    }
}
