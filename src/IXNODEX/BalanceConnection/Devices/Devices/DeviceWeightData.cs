/*
 * Holds weighing results as name/value string pairs, grouped per device instance, plus a flat
 * aligned form with one list of variables. The list comparer treats two lists as equal when they
 * hold the same pairs in any order. It does this by sorting both lists ordinally by Value and then
 * by Name before comparing them pair by pair. DeviceInstanceData.DeepClone rebuilds every inner
 * list and every pair, so the copy shares no pair object with the original.
 */
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.Devices.Devices
{
	public class WeightAndVariables
	{
		public string Name { get; set; }
		public string Value { get; set; }
		public override bool Equals(object obj)
		{
			var weightAndVariablesObj = obj as WeightAndVariables;
			if (weightAndVariablesObj != null)
			{
				return (this.Name == weightAndVariablesObj.Name) && (this.Value == weightAndVariablesObj.Value);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// XOR is symmetric, so {Name "a", Value "b"} and {Name "b", Value "a"} share a hash
			// code. They are still unequal under Equals.
			return (Name != null ? Name.GetHashCode() : 0) ^ (Value != null ? Value.GetHashCode() : 0);
		}
	}

	public class WeightAndVariablesListEqualityComparer : IEqualityComparer<List<WeightAndVariables>>
	{
		public bool Equals(List<WeightAndVariables> x, List<WeightAndVariables> y)
		{
			// Two null lists are equal, and a null list never equals a non-null one.
			if (x == null || y == null) return x == y;
			// Duplicates count: [{A,1},{B,2}] equals [{B,2},{A,1}], but [{A,1},{A,1}] does not
			// equal [{A,1}] because the sequence lengths differ.
			return x.OrderBy(e => e.Value, System.StringComparer.Ordinal).ThenBy(e => e.Name, System.StringComparer.Ordinal)
					.SequenceEqual(y.OrderBy(e => e.Value, System.StringComparer.Ordinal).ThenBy(e => e.Name, System.StringComparer.Ordinal));
		}

		public int GetHashCode(List<WeightAndVariables> obj)
		{
			// XOR is order-independent, which matches Equals ignoring order. An empty list hashes
			// to 0, and a pair repeated twice cancels itself out.
			return obj.Select(e => e.GetHashCode()).Aggregate(0, (a, b) => a ^ b);
		}
	}

	/// <summary>
	/// Represents a device instance with nested lists of objects
	/// </summary>
	public class DeviceInstanceData
	{
		public string PortId { get; set; }
		public string TareWeight { get; set; }
		public string Pcname { get; set; }
		public string Username { get; set; }
		public string DomainName { get; set; }

		public List<List<WeightAndVariables>> WeightDetailsGroup { get; set; }

		// Initialize constructor to set values
		public DeviceInstanceData()
		{
			WeightDetailsGroup = new List<List<WeightAndVariables>>();
			// New instances report a tare of "0 g" until it is set.
			TareWeight = "0 g";
		}

		public DeviceInstanceData DeepClone()
		{
			DeviceInstanceData clone = new DeviceInstanceData
			{
				PortId = this.PortId,
				TareWeight = this.TareWeight,
				Pcname = this.Pcname,
				Username = this.Username,
				DomainName = this.DomainName,

			};

			// WeightDetailsGroup and each inner list are expected to be non-null here, since both
			// are enumerated directly.
			foreach (var innerList in this.WeightDetailsGroup)
			{
				List<WeightAndVariables> clonedInnerList = new List<WeightAndVariables>();

				foreach (var item in innerList)
				{
					clonedInnerList.Add(new WeightAndVariables
					{
						Name = item.Name,
						Value = item.Value
					});
				}
				clone.WeightDetailsGroup.Add(clonedInnerList);
			}
			return clone;
		}
	}

	public class DeviceInstanceAlignedData
	{
		public string PortId { get; set; }
		public string TareWeight { get; set; }
		public string Pcname { get; set; }
		public string Username { get; set; }
		public string DomainName { get; set; }
		public string NetWeight { get; set; }
		public string GrossWeight { get; set; }
		public string PCDate { get; set; }
		public string PCTime { get; set; }

		public List<WeightAndVariables> Variables { get; set; }

		// Initialize constructor to set values
		public DeviceInstanceAlignedData()
		{
			// Only Variables is initialized; every string property starts null.
			Variables = new List<WeightAndVariables>();
		}
	}
}
