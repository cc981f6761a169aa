namespace IXNODEX
{
    /// <summary>
    /// One entry of Helper.UnitHandler's conversion list: a unit and how many of its base unit
    /// ("g" or "N") one ConversionUnitValue of it makes.
    /// </summary>
    public class IndividualUnitDataModel
    {
        public IndividualUnitDataModel(string name, double baseValue, string baseUnit, string conversionUnitName, double conversionUnitValue)
        {
            Name = name;
            BaseValue = baseValue;
            BaseUnit = baseUnit;
            ConversionUnitName = conversionUnitName;
            ConversionUnitValue = conversionUnitValue;
        }

        public string Name { get; }
        public double BaseValue { get; }
        public string BaseUnit { get; }
        public string ConversionUnitName { get; }
        public double ConversionUnitValue { get; }
    }
}
