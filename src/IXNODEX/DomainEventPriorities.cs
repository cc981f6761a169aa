/*
 * Five priority levels valued 0 to 4, so a higher number means a higher priority.
 */
namespace IXNODEX
{
    public enum DomainEventPriorities
    {
        VeryLow = 0,
        Low = 1,
        Normal = 2,
        High = 3,
        VeryHigh = 4,
    }
}
