namespace IXNODEX
{
    /// <summary>
    /// A message that the program sends out on its own, such as an EMail.
    /// </summary>
    public interface INotification
    {
    }
}
