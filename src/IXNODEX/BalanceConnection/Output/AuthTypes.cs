using System.ComponentModel;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// The descriptions are the display texts for each choice.
    /// </summary>
    public enum AuthTypes
    {
        [Description("None")]
        None,

        [Description("Basic auth")]
        BasicAuth,

        [Description("Bearer token")]
        BearerToken,

        [Description("API key")]
        ApiKey
    }
}
