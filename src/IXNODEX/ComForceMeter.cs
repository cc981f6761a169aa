/*
 * Represents a force meter on a COM port; both Init and Tare do nothing.
 */
namespace IXNODEX
{
    public class ComForceMeter : ComDevice<ForceValue>
    {
        #region Constructors

        public ComForceMeter(ComPort comPort) : base(comPort)
        {
        }

        #endregion

        #region Implementation

        public override void Init()
        {

        }

        public void Tare()
        {
        }

        #endregion
    }
}
