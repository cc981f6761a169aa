namespace IXNODEX.BalanceConnection.Querier
{
    /// <summary>
    /// (Reworked in 174)
    /// Interface operating on BalanceExtensions, provides status information
    /// </summary>
    public interface IQuerierOLD
    {
        /// <summary>
        /// Defines wether querier should run or not
        /// </summary>
        bool Active { get; set; }
    }
}
