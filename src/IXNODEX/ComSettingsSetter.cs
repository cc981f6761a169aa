/*
 * Applies settings to a device only if the subclass accepts that device type; other devices are
 * skipped silently.
 */
namespace IXNODEX
{
    public abstract class ComSettingsSetter<OutputType>
    {
        #region Implementation

        protected abstract bool IsValidType(ComDevice<OutputType> device);

        protected abstract void SetInternal(ComDevice<OutputType> device);

        /// <summary>
        /// Set is the entry point; SetInternal never runs for a device that IsValidType rejects.
        /// </summary>
        public void Set(ComDevice<OutputType> device)
        {
            if(!IsValidType(device)) return;
            SetInternal(device);
        }

        #endregion
    }
}
