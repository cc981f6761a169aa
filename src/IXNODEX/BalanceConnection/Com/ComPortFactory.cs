/*
 * Builds ports by type. DoesPortExist always returns null, so CreateOrGet always creates a new
 * instance with the parameterless constructor and calls Init with the given configuration. If the
 * type does not implement IBCComPort, the cast gives null and Init throws.
 */
using IXNODEX.Com;
using IXNODEX.BalanceConnection.Core;
using System;

namespace IXNODEX.BalanceConnection.Com {
    /// <summary>
    /// Not important, we have one communication port
    /// </summary>
    public static class ComPortFactory {

        public static IBCComPort CreateOrGet(Type portType, ComPortConfiguration portConfig) {
            var exist = DoesPortExist(portType, portConfig);
            if (exist != null)
                return exist;

            var port = Activator.CreateInstance(portType) as IBCComPort;
            port.Init(portConfig);
            return port;
        }


        static IBCComPort DoesPortExist(Type portType, ComPortConfiguration portConfig) {
            return null;
        }
    }

    /// <summary>
    /// Holds one settable repository for the whole process; nothing shown here assigns it.
    /// </summary>
    public static class ComPortHaver {
        public static IComPortHaverRepository Repository { get; set; }
	}
}
