/*
 * Holds one process-wide StructureMap container; Container is null until InitGlobalContainer runs,
 * and a later call replaces it.
 */
using StructureMap;

namespace IXNODEX.BalanceConnection
{
    public static class ObjectFactory
    {
        private static IContainer _container;
        public static IContainer Container { get { return _container; } }

        public static void InitGlobalContainer(IContainer container)
        {
            _container = container;
        }
    }
}
