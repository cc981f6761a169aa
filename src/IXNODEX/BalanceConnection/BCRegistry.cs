using StructureMap;
using StructureMap.Graph;
using System;
using System.Linq;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// This class configures all IXNODEX dependent implentations
    /// </summary>
    public class BCRegistry : Registry
    {
        public BCRegistry()
        {
            Scan(s =>
            {
                //add all IXNODEX assemblies on the fly
                var balanceConnectionAssemblies = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a.FullName.StartsWith("IXNODEX"));

                foreach (var asm in balanceConnectionAssemblies) s.Assembly(asm);

                s.ConnectImplementationsToTypesClosing(typeof(IDomainEventHandler<>));
            });
        }
    }
}
