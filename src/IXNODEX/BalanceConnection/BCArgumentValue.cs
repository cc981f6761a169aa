/*
 * The value of a command argument or of a parameter default: a text, read as a string. Null is the
 * one instance that stands for "no value" and is compared by reference.
 */
using System;

namespace IXNODEX.BalanceConnection {
  [Serializable]
  public class BCArgumentValue {
    public static readonly BCArgumentValue Null = new BCArgumentValue(null);

    public string Text { get; set; }

    public BCArgumentValue() { }

    public BCArgumentValue(string text) {
      Text = text;
    }

    public BCArgumentValue Clone() {
      if (ReferenceEquals(this, Null)) return Null;
      return (BCArgumentValue)MemberwiseClone();
    }

    public static implicit operator string(BCArgumentValue value) {
      return value?.Text;
    }

    public override string ToString() {
      return Text;
    }
  }
}
