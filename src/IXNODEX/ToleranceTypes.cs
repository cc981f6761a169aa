/*
 * Lists how a tolerance is expressed: absolute, relative percent or relative exponential.
 */
namespace IXNODEX{
    public enum ToleranceTypes { Absolute, RelativePercent, RelativeExponential }
}
