/*
 * Holds one measuring range of a weighing instrument as five weight values plus a zero-based
 * index. The setters guard the order among those values: Max is never below MaxTara, D never above
 * E, and Min never above a positive MaxTara. Every accepted change raises PropertyChanged, which a
 * containing collection relays to its own listeners. Equality and hashing rest on the index alone,
 * while ordering compares Max, so two ranges can sort apart yet count as equal. Derived figures
 * such as resolution and the number of verification intervals are computed on each read from the
 * stored values.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using IXNODEX;
using System.Xml;

namespace IXNODEX
{
	/// <summary>
	/// Cares about Maximum, ISO-Maximum Tara, ISO-Maximum, Minimum, D-, E-Value and Unit for one
	/// BalanceRange.
	/// </summary>
	public class BalanceRange : IComparable<BalanceRange>, IShortDescable, INotifyPropertyChangedPlus, ICloneable
	{
		/// <summary>
		/// Zero-based position; the one-based number and the short description both add one to it.
		/// </summary>
		private int _rangeIndex;
		private WeightValue _max;
		private WeightValue _maxTara;
		private WeightValue _min;
		private WeightValue _d;
		private WeightValue _e;

		#region XML Initialization and Cloning

		/// <summary>
		/// The collection's XmlReinit calls this for every range; RegisterNotifyHandlers attaches
		/// nothing here, so the call has no further effect.
		/// </summary>
		public void XmlReinit()
		{
			RegisterNotifyHandlers();
		}

		#endregion XML Initialization and Cloning

		#region Notify if Properties changed

		/// <summary>
		/// Targeting the backing delegate field keeps subscribers out of runtime serialization of
		/// the range.
		/// </summary>
		[field: NonSerialized]
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RegisterNotifyHandlers()
		{
		}

		/// <summary>
		/// Raises PropertyChanged with the given sender unchanged; FirePropertyChanged passes this
		/// range as the sender.
		/// </summary>
		public void OnPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs args)
		{
			PropertyChanged?.Invoke(sender, args);
		}

		protected void FirePropertyChanged(string propertyName)
		{
			OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		#endregion Notify if Properties changed

		/// <summary>
		/// One-based counterpart of RangeIndex, e.g. index 0 gives range 1.
		/// </summary>
		public int RangeNumber
		{
			get
			{
				return _rangeIndex + 1;
			}
		}


		[XmlElement("rangeNumber")]
		[System.ComponentModel.Bindable(true)]
		public int RangeIndex
		{
			get
			{
				return _rangeIndex;
			}
			set
			{
				// Only a real change notifies, so assigning the same index again stays silent.
				if (_rangeIndex != value)
				{
					_rangeIndex = value;
					FirePropertyChanged(nameof(RangeIndex));
				}
			}
		}

		/// <summary>
		/// Maximimalbelastung Max in kg
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		public WeightValue Max
		{
			get
			{
				return _max;
			}
			set
			{
				// The comparison goes through EqualsString, so a value equal by that test is
				// ignored: no check, no store and no event.
				if (!WeightValue.EqualsString(_max, (value)))
				{
					// Rejects a Max below the current MaxTara; while either is null the rule is
					// not checked, so the pair may be set in any order. Example: with MaxTara 10
					// kg, a new Max of 6 kg throws and 15 kg is stored.
					if (value != null && MaxTara != null && value < MaxTara)
						throw new Exception("Max darf nicht kleiner als Max. Tara sein!");

					_max = value;
					FirePropertyChanged(nameof(Max));
				}
			}
		}

		/// <summary>
		/// BMH Maximale Menge an Tara gemäß Bauartzulassung / @BMH093  Maximale Menge an Tara gemäß Bauartzulassung in [kg] 
		/// / @BMH094 Maximale Menge an Tara gemäß Bauartzulassung in [t] 
		/// / @BMH095 Maximale Menge an Tara gemäß Bauartzulassung in [g, mg, µg]
		/// Alternativer Name: Maximalbelastung
		/// Maximum Tare Weight (MaxTara) has the same numerical value as or is smaller than the maximum capacity. 
		/// Maximum Tare Weight (MaxTara) ist ein Wert zwischen 0 und der Max. Kapazität oder gleich. DIN-EN45501 ANHANG B, B.2.5
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		public WeightValue MaxTara
		{
			get
			{
				return _maxTara;
			}
			set
			{
				if (!WeightValue.EqualsString(_maxTara, (value)))
				{
					// Mirrors the Max check: with Max 15 kg, a MaxTara of 20 kg throws; equal
					// values pass because only strictly greater fails.
					if (value != null && Max != null && value > Max)
						throw new Exception("Max. Tara darf nicht größer als Max sein!");
					_maxTara = value;
					FirePropertyChanged(nameof(MaxTara));
				}
			}
		}

		/// <summary>
		/// BMH Minimalbelastung
		/// @BMH096 Minimale Belastung in [kg]
		/// / @BMH097 Minimale Belastung in [t]
		/// / @BMH098 Minimale Belastung in [g, mg, µg]
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		public WeightValue Min
		{
			get
			{
				return _min;
			}
			set
			{
				if (!WeightValue.EqualsString(_min, (value)))
				{
					// The upper bound on Min applies only while MaxTara is set and greater than
					// zero: with MaxTara 0 kg any Min is accepted, and with MaxTara 10 kg a Min of
					// 12 kg throws.
					if (value != null && MaxTara != null && MaxTara > WeightValue.Zero && value > MaxTara)
						throw new Exception("Min darf nicht größer als Max. Tara sein!");
					_min = value;
					FirePropertyChanged(nameof(Min));
				}
			}
		}

		/// <summary>
		/// BMH098 Verifikationsschritt in [kg]
		/// / @BMH099 Verifikationsschritt in [t]
		/// / @BMH100 Verifikationsschritt in [g, mg, µg]
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		public WeightValue D
		{
			get
			{
				return _d;
			}
			set
			{
				if (!WeightValue.EqualsString(_d, (value)))
				{
					// D must not exceed E, but equality is allowed, which is the case the
					// collection's DNotE looks for. Example: E 0.1 kg rejects D 0.2 kg.
					if (value != null && E != null && value > E)
						throw new Exception("D darf nicht größer als E sein!");
					_d= value;
					FirePropertyChanged(nameof(D));
				}
			}
		}

		/// <summary>
		/// BMH Eichwert ISO-Maximum
		/// @BMH107 Mindestteilungswert / Verifikationsschritt in [kg]
		/// / @BMH108 Mindestteilungswert / Verifikationsschritt in [t]
		/// / @BMH109 Mindestteilungswert / Verifikationsschritt in [g, mg, µg],
		/// International recommendation OIML R76 1.Auflage 1984 Tabelle 1. Class III: E = 0.5 x 10k, 1 x 10k, 2 x 10k oder 5 x 10k mit k sind positive Ganzzahlen. 
		/// Der E-Wert setzt 500 ≤ Max / e ≤ 10000 voraus. 
		/// Once the E value is established it commits the nominal capacity scale so that all the verification and testing can be performed with high accuracy. 
		/// The mass of 1 specified e value in mass terms shall not be capable to be resolved with certainty in the scale indication readings. 
		/// Special Considerations: For balances with more than one division interval, the material mass of one e standard varies with the mass interval being used.
		/// </summary>
		[System.ComponentModel.Bindable(true)]
		public WeightValue E
		{
			get
			{
				return _e;
			}
			set
			{
				if (!WeightValue.EqualsString(_e, (value)))
				{
					// Same rule as in D, seen from E: an E below the current D throws, hence the
					// message names D.
					if (value != null && D != null && value < D)
						throw new Exception("D darf nicht größer als E sein!");
					_e = value;
					FirePropertyChanged(nameof(E));
				}
			}
		}

		/// <summary>
		/// Anza12 8.2.2.5 Die Auflösung ihrer Anzeigeeinrichtung muss mindestens 100 Anzeigeschritte betragen.
		/// </summary>
		[XmlIgnore]
		[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
		public int Resolution
		{
			// Number of displayed intervals over the range, truncated toward zero by the int cast:
			// Max 15 kg and D 0.005 kg give 3000. Needs Max and D to be set.
			get
			{
				return (int)(Max / D);
			}
		}

		/// <summary>
		/// Gesamteichwert
		/// </summary>
		[XmlIgnore]
		[System.ComponentModel.Bindable(true, System.ComponentModel.BindingDirection.OneWay)]
		public int N
		{
			get
			{
				// Number of verification intervals, truncated the same way: Max 15 kg and E 0.005
				// kg give 3000.
				return (int)(Max / E);
			}
		}

		public bool HasAuxilaryDisplay
		{
			get
			{
				// True when the displayed interval is finer than a quarter of E: E 0.1 kg with D
				// 0.01 kg gives 0.01 < 0.025, so true; D 0.05 kg gives false, as does D equal to
				// E.
				return D < (E / 4.0);
			}
		}

		[XmlIgnore]
		public string ShortDescription
		{
			get
			{
				// Prefix B plus the one-based number, so index 2 yields B3.
				return "B" + (RangeIndex + 1);
			}
		}

		[XmlIgnore]
		public bool IsUninitialized
		{
			get
			{
				// True only when Max, D and E are all null; MaxTara and Min take no part, so a
				// range with only those set still counts as uninitialized.
				return Max == null && D == null && E == null;
			}
		}

		/// <summary>
		/// Delegates to the == operator, so two ranges are equal when their RangeIndex matches,
		/// whatever their weights.
		/// </summary>
		public override bool Equals(Object obj)
		{
			// Check for null values and compare run-time types.
			if (obj is BalanceRange == false)
				return false;
			var p = (BalanceRange)obj;
			return p == this;
		}

		public override int GetHashCode()
		{
			// Hashes on RangeIndex only, matching equality that ignores the weight values.
			return (this.RangeIndex);
		}

		public static bool operator ==(BalanceRange a, BalanceRange b)
		{
			// The same reference, including both null, is equal; a single null is unequal;
			// otherwise RangeIndex alone decides.
			if (System.Object.ReferenceEquals(a, b))
				return true;

			if (((object)a == null) || ((object)b == null))
				return false;

			if (a.RangeIndex != b.RangeIndex)
				return false;

			return true;
		}

		public static bool operator !=(BalanceRange a, BalanceRange b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Yields RangeIndex; a null range throws on the member access.
		/// </summary>
		public static explicit operator int(BalanceRange a)
		{
			return a.RangeIndex;
		}

		public Int32 CompareTo(BalanceRange x)
		{
			// Orders by the sign of the Max difference: 3 kg against 6 kg gives -3, hence -1, so
			// List.Sort puts smaller capacities first. Both ranges need Max set.
			return (this.Max - x.Max).Value.CompareTo(0.0);
		}

		public string GetDifferencesAsString(BalanceRange o)
		{
			// Collects one entry per field whose values differ, each giving the name and both
			// values around <>; null on either side is handled by SafeEquals.
			Itemization items = new Itemization();


			if (!Max.SafeEquals(o.Max)) items += "Max: " + Max + " <> " + o.Max;
			if (!MaxTara.SafeEquals(o.MaxTara)) items += "MaxTara: " + MaxTara + " <> " + o.MaxTara;
			if (!Min.SafeEquals(o.Min)) items += "Min: " + Min + " <> " + o.Min;
			if (!E.SafeEquals(o.E)) items += "E: " + E + " <> " + o.E;
			if (!D.SafeEquals(o.D)) items += "D: " + D + " <> " + o.D;
			if (!RangeIndex.SafeEquals(o.RangeIndex)) items += "Unit: " + RangeIndex + " <> " + o.RangeIndex;

			return items.ToString();
		}

		public string GetValidationErrors()
		{
			// Reports every missing value rather than stopping at the first, so the caller gets
			// the full list at once.
			Itemization items = new Itemization();

			if (Max == null) items += "Max ist nicht angegeben";
			else { }

			if (D == null) items += "D ist nicht angegeben";
			else { }

			if (E == null) items += "E ist nicht angegeben";
			else { }

			if (MaxTara == null) items += "MaxTara ist nicht angegeben";
			else { }

			if (Min == null) items += "Min ist nicht angegeben";
			else { }

			return items.ToString();
		}

		public void Validate()
		{
			// Throws with the collected text whenever it is non-empty; the order rules of the
			// setters are not rechecked here.
			var errors = GetValidationErrors();
			if (errors != "")
				throw new Exception(errors);
		}

		#region ICloneable Members

		public Object Clone()
		{
			return this.TypedClone();
		}


		public BalanceRange TypedClone()
		{
			// A fresh range has no subscribers, so the clone notifies nobody until it is added to
			// a collection.
			var clone = new BalanceRange();
			clone.RangeIndex = this.RangeIndex;
			// Values go through the public setters, so each order rule is checked when the second
			// value of its pair is assigned; since the source already satisfies the rules, copying
			// does not throw. Each weight is copied with TypedClone, and a null stays null.
			clone.MaxTara = this.MaxTara == null ? null : this.MaxTara.TypedClone();
			clone.Max = this.Max == null ? null : this.Max.TypedClone();
			clone.Min = this.Min == null ? null : this.Min.TypedClone();
			clone.D = this.D == null ? null : this.D.TypedClone();
			clone.E = this.E == null ? null : this.E.TypedClone();

			return clone;
		}
		#endregion ICloneable Members
	}
}
