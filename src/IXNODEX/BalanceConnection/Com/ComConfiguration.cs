/*
 * Declares ComPortConfiguration, the serializable base whose XmlInclude attributes let
 * XmlSerializer handle its RS232, IP and BLE subclasses, plus an empty EnsureLoaded hook.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Com
{
    public static class ComConfiguration
    {
        public static void EnsureLoaded()
        {
        }
    }

    [Serializable]
    [XmlInclude(typeof(RS232PortConfiguration))]
    [XmlInclude(typeof(IPPortConfiguration))]
    [XmlInclude(typeof(BLEPortConfiguration))]
    public class ComPortConfiguration
    {
        public ComPortConfiguration()
        {
        }
    }
}
