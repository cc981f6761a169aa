using IXNODEX.BalanceConnection.Com;
using System.Threading;

namespace IXNODEX.BalanceConnection.Querier
{
    public class RegularQuerier : BaseQuerierOLD
    {
        private Thread _thread;
        public Com.IComPort Port { get; private set; } // the 003 port (IXNODEX.IComPort is 008's)
        public RawData Command { get; private set; }
        public int IntervalMs { get; private set; }

        private Mutex _mutex;

        public RegularQuerier(Com.IComPort comPort, RawData command, int intervalMs)
        {
            Port = comPort;
            
            Command = command;

            IntervalMs = intervalMs;

            _mutex = new Mutex();
        }

        protected override void MakeActive()
        {
            _thread = new Thread(Run);
            _thread.Start();
        }

        protected override void MakeInactive()
        {
            //ATM does nothing, and there is no need for it to have, being polled would be enough
        }

        private void Run(object o)
        {
            while (Active)
            {
                Port.Send(Command);
                Thread.Sleep(IntervalMs);
            }
        }
    }
}
