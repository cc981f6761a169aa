namespace IXNODEX.BalanceConnection.Remote
{
    /// <summary>
    /// The SendKeys escaper that AppGlobalOutputPort keeps; it escapes as SendKeysEscaper does.
    /// </summary>
    public class SendKeysEscaperRobust : SendKeysEscaper
    {
    }
}
