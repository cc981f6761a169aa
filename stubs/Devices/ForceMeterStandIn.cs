/*
 * Stands in for a force amplifier that answers read requests in text lines, as the ClipX
 * protocol reads it: each "SDO? <address>" line is answered with the value in Values for that
 * address (or Value), e.g. "0.51234". It listens on 127.0.0.1 at the port the reader uses.
 */
using System.Collections.Generic;
using System.Globalization;

namespace IXNODEX.StandIns
{
    public class ForceMeterStandIn : LineDeviceStandIn
    {
        public double Value { get; set; }
        public Dictionary<string, double> Values { get; } = new Dictionary<string, double>();

        public ForceMeterStandIn(int port) : base(null, port)
        {
            Answer = line =>
            {
                if (!line.StartsWith("SDO? "))
                    return null;
                var address = line.Substring(5);
                var v = Values.TryGetValue(address, out var x) ? x : Value;
                return v.ToString(CultureInfo.InvariantCulture) + "\r\n";
            };
        }
    }
}
