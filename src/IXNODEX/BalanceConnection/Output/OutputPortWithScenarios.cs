namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Base of the output ports whose work on a package is an output scenario. Each package taken
    /// from the port's queue runs the default scenario, ProcessPackageInternalDefaultScenario.
    /// </summary>
    public abstract class OutputPortWithScenarios<ConfigurationType> : OutputPort<ConfigurationType>
        where ConfigurationType : OutputConfiguration
    {
        protected sealed override Result ProcessPackageInternal(PipelinePackage package)
        {
            return ProcessPackageInternalDefaultScenario(package);
        }

        protected abstract Result ProcessPackageInternalDefaultScenario(PipelinePackage package);

        protected override void InitInternal(ConfigurationType cfg)
        {
        }
    }
}
