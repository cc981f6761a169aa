namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Hybrid Event Dispatcher, extends the default action event dispatcher
    /// by Structuremap events (prefer this dispatcher)
    /// </summary>
    public class MixedEventDispatcher : ActionEventDispatcher
    {

        private readonly StructureMapEventDispatcher _structureMapDispatcher;

        public MixedEventDispatcher()
        {
            _structureMapDispatcher = new StructureMapEventDispatcher();
        }

        public override void Dispatch<EventType>(EventType eventToDispatch)
        {
            _structureMapDispatcher.Dispatch(eventToDispatch);
            base.Dispatch(eventToDispatch);
        }
    }
}
