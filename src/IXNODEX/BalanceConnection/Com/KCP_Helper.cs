namespace IXNODEX.BalanceConnection.Com
{
    public enum KCPCmdAnswerStatus
    {
        OK, // Antwort kommplett & gültig
        RequiresAnotherLine, // Antwort (bisher) komplett & gültig, aber kommt aber noch eine Zeile -> wird bei jeder Zeile zurückgegeben bis am Ende die Answer komplett ist.
        Error, // Antwort verstümmelt & nicht gültig
    }

    public enum KCPAnswerStatusCodes
    {
        Ack,
        Invalid,
        Unknown,
        B // kommt aber noch eine Zeile
    }
}
