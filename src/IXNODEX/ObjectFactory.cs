/*
 * Holds one process-wide StructureMap container, set through InitGlobalContainer. It hands out
 * that container, or nested containers made from it, to code that has no container of its own.
 */
using StructureMap;
using StructureMap.Configuration.DSL;
using StructureMap.Graph;

namespace IXNODEX
{
  /// <summary>
  /// class used as a singleton/static wrapper providing convenience access to the underlying IoC container
  /// </summary>
  public static class ObjectFactory
  {
    private static IContainer _globalContainer;

    /// <summary>
    /// flag stored at initialization; the global container is used in either case
    /// </summary>
    public static bool ResolveCurrentContainerUsingServiceLocator { get; set; }
    /// <summary>
    /// the current container.
    /// </summary>
    /// <value></value>
    public static IContainer CurrentContainer
    {
      get
      {
        // Null until InitGlobalContainer has run.
        return _globalContainer;
      }
    }

    /// <summary>
    /// a completely new nested container, inheriting instances registered with the current container
    /// </summary>
    public static IContainer NewContainer
    {
      get
      {
        // Every read creates a separate nested container, so callers should keep the one they get
        // and dispose it when done. Reading before initialization throws, because CurrentContainer
        // is then null.
        return CurrentContainer.GetNestedContainer();
      }
    }

    /// <summary>
    /// initializes the global static instance (you need to do that once)
    /// </summary>
    public static IContainer InitGlobalContainer(bool resolveCurrentContainerUsingServiceLocator, IContainer globalContainer)
    {
      // Calling this again replaces the container for all later callers.
      _globalContainer = globalContainer;
      ResolveCurrentContainerUsingServiceLocator = resolveCurrentContainerUsingServiceLocator;          

      return globalContainer;
    }
  }
}
