/*
 * Defines an abstract parameter base whose only state is a name, set by the constructor and still
 * writable afterwards through the public setter.
 */
namespace IXNODEX.Com
{
    /// <summary>
    /// Abstract base class for command parameters.
    /// </summary>
    public abstract class KCPCommandBaseParameter
    {
        /// <summary>
        /// Name of the parameter.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance with the specified name.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        public KCPCommandBaseParameter(string name)
        {
            // The name is stored as given with no checks, so null, empty or duplicate names are
            // accepted here.
            this.Name = name;
        }
    }
}
