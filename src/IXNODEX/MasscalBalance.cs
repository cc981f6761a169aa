/*
 * Represents a balance on a COM port; initialisation does nothing.
 */
namespace IXNODEX
{
    public class MasscalBalance : ComDevice<WeightValue>
    {
        #region Constructors

        public MasscalBalance(ComPort comPort) : base(comPort)
        {
        }

        #endregion

        #region Implementation

        public override void Init()
        {

        }

        public void Tare()
        {
            // Taring sends "T\n" and then "Z\n", in that order.
            ComPort.Send("T\n");
            ComPort.Send("Z\n");
        }

        #endregion
    }
}
