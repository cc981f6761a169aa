/*
 * Describes one named, typed parameter of a device operation, with an optional default value and a
 * back-reference to its owner that XML serialization skips. Equality and hashing use only Name, so
 * two parameters with the same name but different types count as equal.
 */
using System;
using System.Xml.Serialization;
using IXNODEX;

namespace IXNODEX.BalanceConnection {

  [Serializable]
  public class DeviceOperationParameter : IDeviceOperationParameter {

    [XmlIgnore]
    public DeviceOperation Operation { get; set; }

    public string Name { get; set; }
    public DeviceOperationParameterTypes Type { get; set; }
    public bool Optional { get; set; }
    public BCArgumentValue DefaultValue { get; set; }

    public DeviceOperationParameter() {
    }

    public override bool Equals(object obj) {
      var other = obj as DeviceOperationParameter;
      if(other == null) return false;
      return Name.SafeEquals(other.Name);
    }

    public override int GetHashCode() {
      if(Name == null) return 0;
      return Name.GetHashCode();
    }

    public override string ToString() {
      return Name + " (" + Type.ToString() + ")";
    }

    public DeviceOperationParameter Clone() {
      // The copy is shallow: Operation and DefaultValue still refer to the same objects as the
      // original.
      return (DeviceOperationParameter)MemberwiseClone();
    }
  }
}
