/*
 * Tags a device-operation parameter with its value type. Unknown is 0, so it is the value of an
 * unset field.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    public enum DeviceOperationParameterTypes
    {
        Unknown = 0,
        Integer,
        Double,
        String,
        UnitValue,
    }

    public interface IDeviceOperationParameter
    {
        DeviceOperationParameterTypes Type { get; set; }
    }
}
