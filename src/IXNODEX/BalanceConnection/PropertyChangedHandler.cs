/*
 * Both delegates carry the sender, the property name, and the old and new values, so a method
 * written for one fits the other.
 */
namespace IXNODEX.BalanceConnection
{
    public delegate void PropertyChangedHandler(object sender, string propertyName, object oldValue, object newValue);

    public delegate void PropertyChangingHandler(object sender, string propertyName, object oldValue, object newValue);
}
