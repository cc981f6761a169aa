/*
 * Named e-mail routing categories grouped by area, each carrying a dotted text key. The
 * constructor is private, so instances only come from the nested static properties.
 */
namespace IXNODEX
{
    public class EMailCategory
    {
        public string String { get; private set; }

        EMailCategory(string s)
        {
            String = s;
        }

        public static class Capacity
        {
            /// <summary>
            /// Each property read builds a new instance and the class does not override equality,
            /// so compare categories by String, not by reference.
            /// </summary>
            public static EMailCategory ReturnErrorToSender => new EMailCategory("Capacity.ReturnErrorToSender");
            public static EMailCategory ForwardMailToHuman   => new EMailCategory("Capacity.ForwardMailToHuman");
            public static EMailCategory Antivirus            => new EMailCategory("Capacity.Antivirus");
        }

        public static class Rekal
        {
            public static EMailCategory ReturnErrorToSender   => new EMailCategory("Rekal.ReturnErrorToSender");
            public static EMailCategory ForwardMailToCalibrator => new EMailCategory("Rekal.ForwardMailToCalibrator");
        }
        
        public static class PDB
        {
            public static class Notes
            {
                public static EMailCategory ForwardNoteToInterestedPersons => new EMailCategory("PDB.Notes.ForwardNoteToInterestedPersons");
                public static EMailCategory NoNoteTag => new EMailCategory("PDB.Notes.NoNoteTag");
            }
        }
    }
}
