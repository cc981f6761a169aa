/*
 * Provides the BelValue quantity on BelUnit; its factories store the base value produced by
 * ConvIntoBaseValue of the chosen unit, and Zero is zero decibel.
 */
namespace IXNODEX
{
    public class BelValueConverter : UnitValueConverter<BelValue, BelUnit> {};

	[System.ComponentModel.TypeConverter(typeof(BelValueConverter))]
	public class BelValue : UnitValue<BelValue, BelUnit>
	{
        public override UnitBase BaseUnit {
		  get { return BelUnit.BaseUnit; }
		}

		public static BelValue Zero 
		{
		  get { return BelValue.FromDeziBel(0); }
		}

		public static BelValue FromDeziBel(double v)
		{
		   var val = BelValue.MakeNew ();
		   val.Value = BelUnit.dB.ConvIntoBaseValue(v);
		   return val;
		}

		public static BelValue FromBaseValue(double baseValue)
		{
		   var val = BelValue.MakeNew();
		   val.Value = BelUnit.BaseUnit.ConvIntoBaseValue(baseValue);
		   return val;
		}
	}
}
