namespace IXNODEX.BalanceConnection.Output.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXNODEX.BalanceConnection.Output.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot open file {0}..
        /// </summary>
        internal static string CannotOpenFile {
            get {
                return ResourceManager.GetString("CannotOpenFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        internal static string Datum {
            get {
                return ResourceManager.GetString("Datum", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Printer.
        /// </summary>
        internal static string Drucker {
            get {
                return ResourceManager.GetString("Drucker", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit.
        /// </summary>
        internal static string Einheit {
            get {
                return ResourceManager.GetString("Einheit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        internal static string FileOutput {
            get {
                return ResourceManager.GetString("FileOutput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter: every {0} ms.
        /// </summary>
        internal static string FilterAlleX0Ms {
            get {
                return ResourceManager.GetString("FilterAlleX0Ms", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter: only every {0}th.
        /// </summary>
        internal static string FilterOnlyEveryX0th {
            get {
                return ResourceManager.GetString("FilterOnlyEveryX0th", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter: time sync within {0} ms.
        /// </summary>
        internal static string FilterTimeSyncX0Ms {
            get {
                return ResourceManager.GetString("FilterTimeSyncX0Ms", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Filter: value conditions.
        /// </summary>
        internal static string FilterValue {
            get {
                return ResourceManager.GetString("FilterValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to GDT file.
        /// </summary>
        internal static string GDTOutputPortDescription {
            get {
                return ResourceManager.GetString("GDTOutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to HL7 message.
        /// </summary>
        internal static string HL7OutputPortDescription {
            get {
                return ResourceManager.GetString("HL7OutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to HTTP request.
        /// </summary>
        internal static string HttpClientOutputPortDescription {
            get {
                return ResourceManager.GetString("HttpClientOutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key press simulation.
        /// </summary>
        internal static string KeyPressSimulation {
            get {
                return ResourceManager.GetString("KeyPressSimulation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No output elements defined..
        /// </summary>
        internal static string NoOutputElementsDefined {
            get {
                return ResourceManager.GetString("NoOutputElementsDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No target printer defined..
        /// </summary>
        internal static string NoTargetPrinterDefined {
            get {
                return ResourceManager.GetString("NoTargetPrinterDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No target file defined..
        /// </summary>
        internal static string NoTargetFileDefined {
            get {
                return ResourceManager.GetString("NoTargetFileDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ODBC database.
        /// </summary>
        internal static string ODBCOutputPortDescription {
            get {
                return ResourceManager.GetString("ODBCOutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to On-screen display.
        /// </summary>
        internal static string OnScreenDisplay {
            get {
                return ResourceManager.GetString("OnScreenDisplay", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to OPC server.
        /// </summary>
        internal static string OPCServerOutputPortDescription {
            get {
                return ResourceManager.GetString("OPCServerOutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No target input defined..
        /// </summary>
        internal static string NoTargetInputDefined {
            get {
                return ResourceManager.GetString("NoTargetInputDefined", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Send on input port.
        /// </summary>
        internal static string OutputOnInput {
            get {
                return ResourceManager.GetString("OutputOnInput", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Run program.
        /// </summary>
        internal static string ShellExecuteOutputPortDescription {
            get {
                return ResourceManager.GetString("ShellExecuteOutputPortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Target directory not set..
        /// </summary>
        internal static string TargetDirectoryNotSet {
            get {
                return ResourceManager.GetString("TargetDirectoryNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Key press simulation (global).
        /// </summary>
        internal static string TastensimulationGlobal {
            get {
                return ResourceManager.GetString("TastensimulationGlobal", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        internal static string Uhrzeit {
            get {
                return ResourceManager.GetString("Uhrzeit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        internal static string Wert {
            get {
                return ResourceManager.GetString("Wert", resourceCulture);
            }
        }
    }
}
