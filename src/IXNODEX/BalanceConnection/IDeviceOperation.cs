/*
 * An operation a device offers (DeviceOperation's surface as seen by commands and triggers).
 */
namespace IXNODEX.BalanceConnection {
  public interface IDeviceOperation {
    string InternalName { get; set; }
    string Name { get; set; }
    IDeviceOperationParameter GetParameterByName(string parameterName);
  }
}
