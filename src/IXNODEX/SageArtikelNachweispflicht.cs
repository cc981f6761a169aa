/*
 * Values follow declaration order, so NotUsed2 holds 2 and keeps LagerUndVerkauf at 3.
 */
namespace IXNODEX {
    // http://wissen.sage.de/wiki/Fertigungmodul/Anleitung:_Nachweispflichtige_Artikel
    public enum SageArtikelNachweispflicht { 
        None,
        Verkauf,
        NotUsed2,
        LagerUndVerkauf
    }
}
