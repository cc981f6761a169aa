/*
 * Holds the list of conditions a value filter checks. Each condition pairs two output patterns
 * with a comparison operator and a logic operator.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Output {
    public class ValueFilterConfiguration : OutputConfiguration {
        public List<Condition> Conditions { get; set; }

        public class Condition {
            public string LogicOperator { get; set; }
            public string ComparisonOperator { get; set; }

            public OutputPattern ValueA { get; set; }
            public OutputPattern ValueB { get; set; }

            /// <summary>
            /// Excluded from XML so only ValueA and ValueB are serialized. The getter returns an
            /// empty string for a missing pattern, and the setter always builds a new pattern.
            /// </summary>
            [XmlIgnore]
            public string ValueAString { get => ValueA == null ? "" : ValueA.PatternString; set => ValueA = new OutputPattern(value); }
            [XmlIgnore]
            public string ValueBString { get => ValueB == null ? "" : ValueB.PatternString; set => ValueB = new OutputPattern(value); }

            /// <summary>
            /// MemberwiseClone is shallow, so the copy shares the ValueA and ValueB objects with
            /// the original.
            /// </summary>
            public Condition TypedClone() {
                return (Condition)this.MemberwiseClone();
            }
        }
    }
}
