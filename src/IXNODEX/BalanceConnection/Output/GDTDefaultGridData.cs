using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.Output
{
    public enum GDTExtension
    {
        _gdt,

        _nnn
    }
    
    public enum GDTFormat
    {
        Raw_Format,

        Delimiter_Format
    }

    public enum GDTDelimiterTypes
    {
        Pipe,

        Equals,

        Tab,

        Semicolon,

        Colon,
    }
}

namespace IXNODEX.BalanceConnection.Output.Helpers
{
    public static class GDTDefaultGridData
    {

        /// <summary>
        /// Every version gets the common fields. Version 3.5 also gets four document fields,
        /// appended after them. All values start empty.
        /// </summary>
        public static List<GDTFieldMapping> GetDefaultMappings(GDTVersions version)
        {
            var mappings = new List<GDTFieldMapping>
            {
                // --- Common / Required Practice ---
                new GDTFieldMapping { FieldID = 3000, FieldName = "Patient Number / Label", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3100, FieldName = "Prefix / Additional Name", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3101, FieldName = "Patient Last Name", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3102, FieldName = "Patient First Name", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3103, FieldName = "Patient Date of Birth", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3104, FieldName = "Title", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3105, FieldName = "Social Security Number", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3106, FieldName = "Residence", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3107, FieldName = "Street", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3110, FieldName = "Patient Sex", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3622, FieldName = "Patient Height", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3623, FieldName = "Patient Weight", FieldValue = "" },
                new GDTFieldMapping { FieldID = 3628, FieldName = "First Language of Patient", FieldValue = "" },
                new GDTFieldMapping { FieldID = 6200, FieldName = "Day treatment data saved", FieldValue = "" },
                new GDTFieldMapping { FieldID = 6201, FieldName = "Time treatment data saved", FieldValue = "" },
                new GDTFieldMapping { FieldID = 6227, FieldName = "Comments", FieldValue = "" },
                new GDTFieldMapping { FieldID = 6228, FieldName = "Result Table Text", FieldValue = "" },
                new GDTFieldMapping { FieldID = 6300, FieldName = "File attachments & meta info", FieldValue = "" },
                new GDTFieldMapping { FieldID = 8411, FieldName = "Test Name", FieldValue = "" },
                new GDTFieldMapping { FieldID = 8420, FieldName = "Result Value", FieldValue = "" },
                new GDTFieldMapping { FieldID = 8439, FieldName = "Reading Time", FieldValue = "" }
            };
            // The four added fields are appended in the order 8402, 8410, 8401, 8404, not in
            // numeric order.
            if (version == GDTVersions.V3_5)
            {
                mappings.AddRange(new List<GDTFieldMapping>
                {
                    // --- GDT 3.5 Only ---
                    new GDTFieldMapping { FieldID = 8402, FieldName = "Path to external file / document", FieldValue = "" },
                    new GDTFieldMapping { FieldID = 8410, FieldName = "Type / MIME type of the document", FieldValue = "" },
                    new GDTFieldMapping { FieldID = 8401, FieldName = "File name", FieldValue = "" },
                    new GDTFieldMapping { FieldID = 8404, FieldName = "Comment or description", FieldValue = "" }
                });
            }
            return mappings;
        }             
    }
}
