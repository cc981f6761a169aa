/*
 * Looks up an operation in a sequence by exact, case-sensitive internal name, returning null when
 * nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection {
  public static class DeviceOperationExtensions {
    public static DeviceOperation GetByName(this IEnumerable<DeviceOperation> operations, string internalName) {
      return operations.FirstOrDefault(op => op.InternalName == internalName);
    }
  }
}
