/*
 * Holds fixed user-name strings as compile-time constants for comparing or assigning account
 * names. Because they are const, each value is copied at compile time into every assembly that
 * reads it. Changing one therefore requires rebuilding those assemblies, or they keep the old
 * text.
 */
namespace IXNODEX{
    public static class UserNames{
        public const string leer = "";
        public const string AnonymousIXNODEX = "AnonymousIXNODEX";
        /// <summary>
        /// The value is lowercase, so case-sensitive comparisons against differently cased input
        /// will not match.
        /// </summary>
        public const string DKDLabor = "dkdlabor";
        public const string Kunde = "!Kunde";
        public const string CDP = "CDP";
        public const string GPal = "GPal";
        public const string GWagen = "GWagen";
        public const string RoccoScaramuzzo = "Anton Muster";
        public const string AntjeRuebelmann = "Berta Beispiel";
        public const string WilhelmTittes = "Carl Exempel";
        public const string ManfredSessler = "Dirk Platzhalter";
        public const string BerndBitzer = "Emil Fiktiv";
        public const string DieterMaute = "Fritz Erdacht";
        public const string HaraldEbel = "Gustav Anonym";
        public const string ManfredSchockMst = "Dirk Vorlage (+ dvo)";
        public const string MichaelStark = "Hans Testmann";
        public const string MarcelTurino = "Ingo Mustermann";
        public const string EdmundLeins = "Jens Probe";
        public const string DanielJunger = "Kurt Demo";
        public const string SamuelHaasis = "Lars Schablone";
        public const string StefanAde = "Moritz Entwurf";
        public const string WaldemarFleitling = "Nils Ersatz";
        public const string SandraTurino = "Olga Mustermann";
        public const string RekalNeukunde = "Rekal-Neukunde";
        /// <summary>
        /// Several values here contain hyphens or spaces, so code must not assume user names are
        /// single words.
        /// </summary>
        public const string ServerUserName = "Server";
        public const string OnlineSchoolingSystem = "Online-Schulungssystem";

        public const string LogisticsUserName = "Logistics";

        public const string UnknownUserName = "Unbekannt";
    }
}
