/*
 * Builds the global StructureMap container from BCRegistry, which scans loaded IXNODEX assemblies
 * for domain-event handlers, and from BCMainRegistry; InitializeCore calls it once during startup.
 */
using StructureMap;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// Structure map specific implementation class
    /// </summary>
    public class BCStructureMapConfiguration : Registry
    {
        public static void Configure()
        {
            ObjectFactory.InitGlobalContainer(false, new StructureMap.Container(x => 
            {
                x.AddRegistry<BCRegistry>();
                x.AddRegistry<BCMainRegistry>();
            }));
        }    
    }
}
