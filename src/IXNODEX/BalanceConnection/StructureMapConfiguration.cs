/*
 * Builds the StructureMap container the core uses: it combines a scanning registry with
 * BCMainRegistry and installs the result as the ObjectFactory global container.
 */
using System;
using System.ComponentModel;
using System.Linq;
using StructureMap;

namespace IXNODEX.BalanceConnection
{
    public class BCRegistry : Registry
    {
        public BCRegistry()
        {
            Scan(s =>
            {
                // Only assemblies already loaded when the registry is built are scanned.
                AppDomain.CurrentDomain.GetAssemblies().Where(a => a.FullName.StartsWith("IXNODEX")).ToList().ForEach((a)=> s.Assembly(a));
                s.ConnectImplementationsToTypesClosing(typeof(IDomainEventHandler<>));
            }); 

        }
    }


    public class BCStructureMapConfiguration : Registry
    {
        public static void Configure()
        {
            ObjectFactory.InitGlobalContainer(false, new Container(x =>
            {
                x.AddRegistry<BCRegistry>();
                x.AddRegistry<BCMainRegistry>();
            })
                );
        }
    }

}
