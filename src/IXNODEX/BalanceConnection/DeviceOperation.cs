/*
 * Describes one device operation: an internal key, a display name, a description, expected
 * template names and a list of parameters that it owns. Parameters added through AddParameter, or
 * restored by deserialization, get a back-reference to this operation. DeepClone replaces both
 * lists so that a clone can be edited without touching the original. Display text comes from Name,
 * or from a resource entry keyed by the internal name when Name is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using IXNODEX;

namespace IXNODEX.BalanceConnection {

  [Serializable]
  public class DeviceOperation : IDeviceOperation, IDeserializationCallback {

    public string InternalName { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public List<string> ExpectedTemplateNames { get; set; }
    public List<DeviceOperationParameter> Parameters { get; set; }

    private ResourceManager _resManager = Parser.Properties.Resources.ResourceManager;

    public DeviceOperation() {
      ExpectedTemplateNames = new List<string>();
      Parameters = new List<DeviceOperationParameter>();
    }

    public DeviceOperation(string internalName) : this() {
      InternalName = internalName;
      // Leaving Name null makes ToString fall back to the resource lookup.
      Name = null;
    }

    public override string ToString() {
      if(Name == null) {
        if(InternalName == null) return "Operation ?";
        // Looks up "Operation_" plus the cleaned internal name in the resources. If no such entry
        // exists, the raw internal name is shown.
        return _resManager.GetString("Operation_" + ResourceHelper.GetValidNamePart(InternalName)) ?? InternalName;
      }
      if(Description.IsNullOrWhitespace()) return Name;
      return Name + " (" + Description + ")";
    }

    public string ToPrototypeString() {
      return Name + "(" + Parameters.ToCommaSeparatedList(p => p.Name, false) + ")";
    }

    public DeviceOperation DeepClone() {
      // MemberwiseClone would share both lists with the original, so each one is replaced:
      // template names are copied and parameters are cloned one by one.
      var clone = (DeviceOperation)MemberwiseClone();
      clone.ExpectedTemplateNames = ExpectedTemplateNames.ToList();
      clone.Parameters = Parameters.Select(p => p.Clone()).ToList();
      foreach (var param in clone.Parameters)
        param.Operation = clone;
      return clone;
    }

    /// <summary>
    /// Unlike Equals, this ignores InternalName and compares Description and the parameter set
    /// instead.
    /// </summary>
    public bool HasSameSpecifications(DeviceOperation deviceOperation) {
      return Name == deviceOperation.Name
        && Description == deviceOperation.Description
        && Parameters.HasSameElementsAs(deviceOperation.Parameters);
    }

    public string ParameterDescription {
      get {
        // Produces entries like "name=default [Type]". The "=default" part is left out when
        // DefaultValue is the BCArgumentValue.Null instance, which is compared by reference.
        return Parameters.ToCommaSeparatedList(
          x => x.Name + (!ReferenceEquals(x.DefaultValue, BCArgumentValue.Null) ? "=" + (string)x.DefaultValue : "") + " [" + x.Type.ToString() + "]",
          false);
      }
    }

    public bool IsCommandSequence {
      get { return InternalName == "CommandSequence"; }
    }

    public override bool Equals(object obj) {
      var other = obj as DeviceOperation;
      if(other == null) return false;
      // Equality uses only Name and InternalName, the same two fields that GetHashCode combines,
      // so equal operations hash alike.
      return Name == other.Name && InternalName == other.InternalName;
    }

    public override int GetHashCode() {
      // A null field counts as 0. In the default unchecked context, the multiply and add wrap
      // around on overflow.
      return (InternalName != null ? InternalName.GetHashCode() : 0) + 317 * (Name != null ? Name.GetHashCode() : 0);
    }

    public DeviceOperationParameter AddParameter(string name) {
      var param = new DeviceOperationParameter();
      param.Name = name;
      param.Type = DeviceOperationParameterTypes.String;
      param.Operation = this;
      Parameters.Add(param);
      return param;
    }

    public void RemoveParameter(DeviceOperationParameter param) {
      Parameters.Remove(param);
    }

    /// <summary>
    /// Restores each parameter's back-reference after deserialization, so that Operation points at
    /// this instance again.
    /// </summary>
    public void OnDeserialization(object sender) {
      foreach (var param in Parameters)
        param.Operation = this;
    }

    public IDeviceOperationParameter GetParameterByName(string parameterName) {
      // Returns the first parameter whose name matches, ignoring case, or null.
      return Parameters.FirstOrDefault(p => p.Name.EqualsCaseInsensitive(parameterName));
    }

    public static readonly DeviceOperation Empty = new DeviceOperation("-") { Name = "-" };
    public static readonly DeviceOperation CommandSequence = new DeviceOperation("CommandSequence") { Name = Parser.Properties.Resources.CommandSequence };
  }
}
