/*
 * Holds the result of parsing one scan as named, indexed groups of named variables. A "global"
 * group always exists at index 1 and is reachable directly through GlobalGroup. Each new group of
 * a given name gets the next index after the highest existing one. Clone deep-copies the groups
 * and raw data while sharing the variable value objects. Old global variables are stored as
 * "last-global" groups that appear in both Groups and OldGlobalGroups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection
{
	/// <summary>
	/// Stores data obtained by parsing a single raw data scan.
	/// </summary>
	public class ParsedData
	{
		/// <summary>
		/// 'True' if the resulting weight is to be interpreted as tare weight. 
		/// </summary>
		/// <remarks>
		/// <para>In AlwaysNetto mode the tare weight has to be set to 0.0. Otherwise weighing result will be double the tare weight.
		/// We can achive this by setting 'IsTare' flag here.</para>
		/// </remarks>
		public bool IsTare;

		public RawData OldRawData { get; set; }
		public RawData NewRawData { get; set; }
		public RawData AllRawData { get; set; }
		public DateTime CreationDate { get; set; }
		public bool IsCompleted { get; set; }
		public string TemplateName { get; set; }
		public bool ForceReopen { get; set; }
		public PackageSourceModes? SourceMode { get; set; }

		public GroupCollection Groups { get; private set; }
		public Group GlobalGroup { get; private set; }
		public GroupCollection OldGlobalGroups { get; private set; }
		public const string GlobalGroupName = "global";

		public ParsedData()
		{
			CreationDate = DateTime.Now;
			Groups = new GroupCollection();
			OldGlobalGroups = new GroupCollection();
			// Groups is empty at this point, so the global group always starts with index 1.
			GlobalGroup = AddGroup(GlobalGroupName);
		}

		/// <summary>
		/// Builds a separate copy whose groups, variables and raw data can be changed without
		/// touching this instance. Variable values are still shared by reference.
		/// </summary>
		public ParsedData Clone()
		{
			ParsedData clone = new ParsedData();
			clone.CreationDate = CreationDate;
			clone.TemplateName = TemplateName;
			clone.ForceReopen = ForceReopen;
			clone.SourceMode = SourceMode;
			if (OldRawData != null) clone.OldRawData = OldRawData.Clone();
			if (NewRawData != null) clone.NewRawData = NewRawData.Clone();
			if (AllRawData != null) clone.AllRawData = AllRawData.Clone();
			clone.IsCompleted = IsCompleted;
			clone.IsTare = IsTare;
			// This replaces the global group that the clone's constructor created, so the clone
			// holds only copies of this instance's groups.
			clone.Groups = Groups.Clone();
			// GlobalGroup is re-pointed at the matching copy inside the cloned Groups, so edits
			// through either path stay in sync. A detached clone is used only when no group with
			// that name and index exists.
			clone.GlobalGroup = clone.GetGroup(GlobalGroupName, GlobalGroup.Index) ?? GlobalGroup.Clone();
			clone.OldGlobalGroups = OldGlobalGroups.Clone();
			return clone;
		}
		
		/// <summary>
		/// The copy is given the next free index in this instance, not the source group's index.
		/// Its IsNew flag and variables are then copied over.
		/// </summary>
		private void AddGroup(Group group)
		{
			Group newGroup = AddGroup(group.Name);
			newGroup.SetDataFromGroup(group);
		}
		public void AddGroups(IEnumerable<Group> groups)
		{
			foreach (var group in groups) AddGroup(group);
		}
		public Group AddGroup(String name)
		{
			var nextIndex = GetNextIndex(name);
			Group group = new Group(name, nextIndex);
			Groups.Add(group);
			return group;
		}

		public Group GetGroup(String groupName, Int32 index)
		{
			// Returns null when no group of that name (compared case-insensitively) has the given
			// index.
			return Groups[groupName].FirstOrDefault(g => g.Index == index);
		}
		/// <summary>
		/// Example: "item" groups with indexes 1 and 3 give 4. A name with no groups gives 1.
		/// </summary>
		private Int32 GetNextIndex(string groupName)
		{
			var latestGroup = GetLatestGroup(groupName);
			if (latestGroup == null) return 1;
			else
			{
				var latestIndex = latestGroup.Index;
				return latestIndex + 1;
			}
		}
		public Group GetLatestGroup(String groupName)
		{
			return Groups[groupName].OrderByDescending(g => g.Index).FirstOrDefault();
		}
		public Group GetFirstGroupWithMissingVariable(String groupName, String variableName)
		{
			// Picks the lowest-index group in which the variable is absent or has a null or empty
			// string value, or null if every group has it set.
			return Groups[groupName].Where(g => !g.HasSetVariable(variableName)).OrderBy(g => g.Index).FirstOrDefault();
		}

		public bool HasNewData
		{
			// A completed scan counts as new data even with no variables. Otherwise at least one
			// new group must hold a variable.
			get { return IsCompleted || Groups.Any(g => g.IsNew && g.Variables.Count > 0); }
		}
		public bool HasGroup(Group group)
		{
			return Groups.Any(g => g.SafeEquals(group));
		}

		/// <summary>
		/// Every call adds another "last-global" group with the next index. The same Group object
		/// is placed in both Groups and OldGlobalGroups.
		/// </summary>
		public Group AddOldGlobalGroup(VariablesCollection oldVariables)
		{
			Group group = AddGroup("last-global");
			group.MergeVariables(oldVariables);
			OldGlobalGroups.Add(group);
			return group;
		}
		public void AddOldGlobalGroups(GroupCollection oldGlobalGroups)
		{
			foreach (var oldGlobalGroup in oldGlobalGroups)
			{
				AddOldGlobalGroup(oldGlobalGroup.Variables);
			}
		}

		public static ParsedData SimpleSample
		{
			get
			{
				// Each read builds a fresh instance with a gram weight plus the automatic PC
				// variables, so callers may modify it freely.
				ParsedData data = new ParsedData();
				UnitValueVariableData weight = new UnitValueVariableData("1234.560", "g");
				data.GlobalGroup.AddVariable("weight", weight, VariableSources.Device);
				data.InitDefaultGlobals();
				return data;
			}
		}

		public String PCName{ get { return SystemInformation.ComputerName; } }
		public String PCDomain { get { return SystemInformation.UserDomainName; } }
		public String PCUser
		{
			get
			{
				// Running as a Windows service, Environment.UserName would give the service
				// account, so the helper's username is used instead.
				return Helper.IsWindowsService ? Helper.CurrentUsername : Environment.UserName;
			}
		}
		/// <summary>
		/// AddVariable appends without checking names, so a second call adds duplicates. The name
		/// indexer then still returns the first, older value.
		/// </summary>
		public void InitDefaultGlobals()
		{
			var now = DateTime.Now;
			GlobalGroup.AddVariable("pcdate", new DateVariableData(now.Date), VariableSources.Automatic);
			GlobalGroup.AddVariable("pctime", new TimeVariableData(now), VariableSources.Automatic);
			GlobalGroup.AddVariable("pcname", new StringVariableData(PCName), VariableSources.Automatic);
			GlobalGroup.AddVariable("pcdomain", new StringVariableData(PCDomain), VariableSources.Automatic);
			GlobalGroup.AddVariable("pcuser", new StringVariableData(PCUser), VariableSources.Automatic);
		}

		public override string ToString()
		{
			return GlobalGroup.ToString();
		}
		public string ToMultilineString()
		{
			return GlobalGroup.ToMultilineString();
		}
		public IList<string> GetVariableNamesContained()
		{
			return GlobalGroup.GetVariableNamesContained();
		}

		/// <summary>
		/// Records where a variable's value came from. It is shown in brackets in multiline dumps.
		/// </summary>
		public enum VariableSources
		{
			Automatic = 0,
			Parser = 1,
			Device = 2,
			UserDefined = 3
		}

		/// <summary>
		/// Data storage for one variable
		/// </summary>
		public class Variable
		{
			public String Name { get; set; }
			public IParsedVariableData Value { get; 
				set; }
			public VariableSources Source { get; set; }

			public String ValueAsString
			{
				get
				{
					// A null value yields null rather than an empty string, which HasSetVariable
					// treats as unset.
					if (Value == null) return null;
					else return Value.ToString();
				}
			}
			public String ValueAsTimeString
			{
				get
				{
					// Time values, and the variable named pctime, use the full time string down to
					// microseconds. Other values use their normal string form.
					if (Value == null) return null;
					else if (Name != "pctime" && !(Value is TimeVariableData))
						return Value.ToString();
					else
						return ((TimeVariableData)Value).GetFullTimeString();
				}
			}

			public Variable(String name, IParsedVariableData value, VariableSources source)
			{
				// Names are stored lower-cased to match the lower-casing done by the
				// VariablesCollection indexer.
				Name = name.ToLower();
				Value = value;
				Source = source;
			}
			internal Variable Clone()
			{
				// The copy references the same Value object. Only the Variable wrapper is new.
				return new Variable(Name, Value, Source);
			}

			public override string ToString()
			{
				return Name + " = " + ValueAsString;
			}

			/// <summary>
			/// Returns value as string while decimal point is appliede or not depending on passed decimalPointToggle
			/// </summary>
			/// <param name="decimalPointToggle"></param>
			/// <returns></returns>
			public string GetValueAsString(bool decimalPointToggle)
			{
				return Helper.Numbers.ApplyDecimalPointToggle(ValueAsString, decimalPointToggle);
			}

			/// <summary>
			/// Some devices do not send datetime. Then the pcdate and pctime variables have to be synced
			/// </summary>
			/// <returns></returns>
			public bool IsTimeSyncSameVariable
			{
				get
				{
					// The date and time variables filled from the PC clock are identified by name
					// only.
					return Name == "pcdate" || Name == "pctime";
				}
			}

			internal string ToMultilineString()
			{
				// Source and name are right-aligned in 15- and 20-character columns so multiline
				// dumps line up.
				if (Value == null) return String.Format("{0,15} {1,20} = null", "[" + Source.ToString() + "]", Name);
				else return String.Format("{0,15} {1,20} = {2,-12} {3}", "[" + Source.ToString() + "]", Name, "(" + Value.TypeName + ")", ValueAsString);
			}
		}
		public class VariablesCollection : Collection<Variable>
		{
			/// <summary>
			/// Case-insensitive lookup that returns the first variable with that name, or null when
			/// none exists.
			/// </summary>
			public Variable this[String name]
			{
				get
				{
					name = name.ToLower();
					return this.FirstOrDefault(v => v.Name == name);
				}
			}
			/// <summary>
			/// Only the first variable with that name is removed. Further duplicates remain, and a
			/// missing name does nothing.
			/// </summary>
			public void Remove(string name){
				Variable variable = this[name];
				if (variable != null) base.Remove(variable);
			}

			internal VariablesCollection Clone()
			{
				VariablesCollection clone = new VariablesCollection();
				foreach(var variable in this)
					clone.Add(variable.Clone());
				return clone;
			}
		}
		public class Group
		{
			public String Name { get; private set; }
			public int Index { get; private set; }
			public bool IsNew { get; set; }
			public VariablesCollection Variables { get; private set; }

			public Group(string name, int index)
			{
				Name = name;
				Variables = new VariablesCollection();
				// New groups start flagged as new. HasNewData and ToString's "*" rely on this
				// flag.
				IsNew = true;
				Index = index;
			}
			internal Group Clone()
			{
				var clone = new Group(Name, Index);
				clone.IsNew = IsNew;
				clone.Variables = Variables.Clone();
				return clone;
			}
			/// <summary>
			/// Appends even when the name already exists. Use MergeVariables to replace values
			/// instead.
			/// </summary>
			public Variable AddVariable(String name, IParsedVariableData value, VariableSources source)
			{
				Variable v = new Variable(name, value, source);
				Variables.Add(v);
				return v;
			} 

			internal void SetDataFromGroup(Group group)
			{
				// Copies the new flag and merges variables. Name and index stay as this group's
				// own values.
				IsNew = group.IsNew;
				MergeVariables(group.Variables);
			}

			public override string ToString()
			{
				// The global group prints only its variables. Other groups print as, for example,
				// "Group item[2] * - 3 vars: …".
				if (Name == GlobalGroupName) return VariablesDescription;
				else return "Group " + Name + "[" + Index.ToString() + "]" + ((IsNew) ? " *" : "") + " - " + Variables.Count.ToString() + " vars: " + VariablesDescription;
			}
			public string VariablesDescription
			{
				get
				{
					return Variables.ToCommaSeparatedList(v => v.ToString());
				}
			}
			public string ToMultilineString()
			{
				string str = "";
				foreach (var variable in Variables)
				{
					// Each variable ends with CRLF, so an empty group yields an empty string.
					str += variable.ToMultilineString() + "\r\n";
				}
				return str;
			}

			public bool HasSetVariable(String variableName)
			{
				var variable = Variables[variableName];
				// Present-but-empty values count as unset. This decides which group
				// GetFirstGroupWithMissingVariable chooses.
				return variable != null && !String.IsNullOrEmpty(variable.ValueAsString);
			}

			public void RemoveVariables(IEnumerable<string> variableNames)
			{
				foreach (string variableName in variableNames)
					Variables.Remove(variableName);
			}

			/// <summary>
			/// Incoming names are removed first and then appended, so incoming values win and move
			/// to the end. Example: a=1,b=2 merged with b=5,c=3 gives a=1,b=5,c=3.
			/// </summary>
			public void MergeVariables(VariablesCollection variables)
			{
				RemoveVariables(variables.Select(v => v.Name));
				foreach (var variable in variables)
				{
					AddVariable(variable.Name, variable.Value, variable.Source);
				}
			}

			/// <summary>
			/// Returns the first variable, in collection order, whose value produces a non-null
			/// part for the given part name. The decimal-point toggle is fixed to off. Returns null
			/// when nothing matches or the group is empty.
			/// </summary>
			public Variable GetMostLikelyVariable(string withPartName)
			{
				if (Variables.Count == 0) return null;
				bool decimalPointToggle = false;
				
				var variablesWithPart = Variables.Where(v => v.Value != null && v.Value.GetPartAsString(withPartName, decimalPointToggle) != null).ToList();
				if (variablesWithPart.Count > 0)
				{
					return variablesWithPart.First();
				}
				return null;
			}

			public IList<string> GetVariableNamesContained()
			{
				// Duplicate names collapse to one, and the result is sorted alphabetically.
				return Variables.Select(v => v.Name).OrderBy(v => v).Distinct().ToList();
			}
		}
		
		public class GroupCollection : Collection<Group>
		{
			/// <summary>
			/// Matches names case-insensitively and sorts by Index. It returns a new list, so
			/// adding to the result does not change the collection, and an unknown name gives an
			/// empty list.
			/// </summary>
			public IList<Group> this[String groupName]
			{
				get
				{
					return this.Where(g => String.Compare(g.Name, groupName,true) == 0).OrderBy(g => g.Index).ToList();
				}
			}
			internal GroupCollection Clone()
			{
				GroupCollection clone = new GroupCollection();
				foreach (var group in this)
					clone.Add(group.Clone());
				return clone;
			}
		}
	}
}
