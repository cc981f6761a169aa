/*
 * Decides pass or fail of a measurement error against a tolerance under a chosen decision rule,
 * either ignoring the measurement uncertainty or subtracting it. Every path ends in DoesPassWithU
 * with plain numbers. The generic overloads take unit-bearing values, return Unknown if any of
 * them is null, and otherwise pass on their Value.
 */
using System;

namespace IXNODEX
{
    public static class ConformityAssessmentHelper
    {
    	public static ConformityAssessment DoesPass(ConformityDecisionRules rule, double error, double? uncertainty, double tolerance)
    	{
    		switch(rule)
    		{
    			case ConformityDecisionRules.Binary0MU:
    				{
    					return DoesPassWithoutU(error, tolerance);
    				}
    				
    			case ConformityDecisionRules.Binary1MU:
    				{
    					// Binary1MU cannot decide without an uncertainty, so a missing one throws
    					// instead of being taken as zero.
    					if(uncertainty == null)
    						throw new ArgumentNullException("Uncertainty is not set for rule "+ rule.ToString());
    					
    					return DoesPassWithU(error, uncertainty.Value, tolerance);
    				}
    				
    			default:
    				throw new IXNODEX.IXNODEXNotImplementedException("ConformityDecisionRules unknown: " + rule.ToString());
    		}
    	}
    	
    	public static ConformityAssessment DoesPass<T>(ConformityDecisionRules rule, T error, T uncertainty, T tolerance) where T : IUnitValue
    	{
			// All three values must be present even for Binary0MU, which then ignores the
			// uncertainty.
			if(error == null || uncertainty == null || tolerance == null)
			{
				return ConformityAssessment.Unknown;
			}
				
    		return DoesPass(rule, error.Value, uncertainty.Value, tolerance.Value);
    	}
    	

		public static ConformityAssessment DoesPassWithoutU(double error, double tolerance)
		{
			// Zero uncertainty reduces the check to |error| ≤ tolerance.
			return DoesPassWithU(error, 0.0, tolerance);
		}
    	
        public static ConformityAssessment DoesPassWithU(double error, double uncertainty, double tolerance)
        {
            // The acceptance limit shrinks by the uncertainty: tolerance 0.5, uncertainty 0.1 and
            // error -0.35 give 0.35 ≤ 0.4, a pass; error 0.45 fails although it lies within the
            // tolerance.
            return Math.Abs(error).ApproximatelySmallerEqual(tolerance - uncertainty) ? ConformityAssessment.Passed : ConformityAssessment.Failed;
        }
        
        public static ConformityAssessment DoesPassWithU<T>(T error, T uncertainty, T tolerance) where T : IUnitValue
        {
			if(error == null || uncertainty == null || tolerance == null)
			{
				return ConformityAssessment.Unknown;
			}        	
        	
            return DoesPassWithU(error.Value, uncertainty.Value, tolerance.Value);
        }
    }
}
