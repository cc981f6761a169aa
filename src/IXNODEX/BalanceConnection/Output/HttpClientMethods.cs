/*
 * Names the two HTTP methods, GET and POST, as selectable constants.
 */
namespace IXNODEX.BalanceConnection.Output
{
    public enum HttpClientMethods
    {
        Get,
        Post
    }

}
