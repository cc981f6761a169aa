/*
 * Finds types among all assemblies loaded in the current application domain, either by
 * assignability to a given interface or base class or by exact full name. Every lookup goes
 * through one enumeration that asks each assembly for its types and uses an empty set for any
 * assembly that can't report them, so one bad assembly never aborts a search. Results are lazy
 * LINQ sequences, so each assembly's types are read again every time a result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IXNODEX.BalanceConnection
{
    public static class TypeFinder
    {
        /// <summary>
        /// concreteOnly drops abstract classes, interfaces and open generic definitions;
        /// desiredType itself is included when it passes that filter, because IsAssignableFrom is
        /// true for a type and itself.
        /// </summary>
        public static IEnumerable<Type> GetTypesImplementingInterface(Type desiredType, bool concreteOnly)
        {
            return GetLoadedTypes()
                .Where(type => desiredType.IsAssignableFrom(type))
                .Where(type => !concreteOnly || IsRealClass(type));
        }

        public static IEnumerable<Type> GetTypesWithBaseClass(Type desiredType, bool concreteOnly)
        {
            // The interface/base class dististaction is not completely correct. Well, it is simple .NET wacky, see
            // http://stackoverflow.com/questions/503263/determine-if-a-type-is-a-subclass-of-another-type-generic
            // http://stackoverflow.com/questions/74616/how-to-detect-if-type-is-another-generic-type
            // http://stackoverflow.com/questions/3631394/type-isassignablefrom-in-the-presence-of-generics
            return GetTypesImplementingInterface(desiredType, concreteOnly);
        }

        public static Type GetTypeByFullName(string typeName)
        {
            // Returns null when no loaded type has that full name; if several assemblies define
            // the same name, the first in assembly order wins.
            return GetLoadedTypes().Where(t => t.FullName == typeName).FirstOrDefault();
        }

        private static IEnumerable<Type> GetLoadedTypes()
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => CatchedLoadAssemblyTypes(assembly));
        }

        [System.Diagnostics.DebuggerHidden]
        private static IEnumerable<Type> CatchedLoadAssemblyTypes(Assembly assembly)
        {
            try {
                return assembly.GetTypes();
            } catch {
                return new Type[0];
            }
        }

        public static bool IsRealClass(Type testType)
        {
            return !testType.IsAbstract && !testType.IsGenericTypeDefinition && !testType.IsInterface;
        }
    }
}
