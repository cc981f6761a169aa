/*
 * Currency conversion contracts: the base form takes an explicit factor, while the database form
 * takes an exchange-rate area and a date, for a CurrencyValue or a decimal amount with its source
 * unit.
 */
using System;

namespace IXNODEX
{
	public interface ICurrencyConverter
	{
		CurrencyValue Convert(CurrencyValue src, CurrencyUnit v, double factor); // To other currency unit
	}

	public interface ICurrencyConverterDB : ICurrencyConverter
	{
		CurrencyValue Convert(ExchangeRateAreas area, CurrencyValue src, CurrencyUnit targetUnit, DateTime atDate);
		CurrencyValue Convert(ExchangeRateAreas area, decimal srcValue, CurrencyUnit srcUnit, CurrencyUnit targetUnit, DateTime atDate);
	}
}
