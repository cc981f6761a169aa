namespace IXNODEX {
    public enum MessageType {
        Info,				    // Hinweis
        OK,				        // Operation erfolgreich
        Error,			        // error msg, wenn Operation nicht erfolgreich
        Warn,				    // Warnung
    }
}
