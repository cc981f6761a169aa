/*
 * Defines the abstract command that serves as a template: a subclass supplies its name, its
 * parameters and its execution logic, and CreateInstance clones the template with arguments bound
 * to those parameters. Only such a clone is marked as an instance, and only an instance may run
 * through Execute, which logs the bound arguments and calls the subclass's ExecuteInternal. The
 * parameter list is built once and cached. Context must be set before execution, because the
 * pattern helpers read parsed data and device variables from it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Output;
using log4net;
using System;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
	public abstract class BCCommand
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(BCCommand));

		/// <summary>
		/// Filled on the first read of Parameters; CreateInstance reads Parameters before cloning,
		/// so every instance shares the template's list.
		/// </summary>
		private IList<BCCommandParameter> _cachedParameters = null;

		public abstract string Name { get; }
		protected abstract IBCCommandResult ExecuteInternal();
		protected abstract IEnumerable<BCCommandParameter> BuildParametersInternal();

		public bool IsInstance { get; private set; }

		public BCCommandContext Context { get; set; }

		[XmlIgnore]
		public BCCommandArgumentCollection Arguments { get; private set; }

		/// <summary>
		/// The XML-friendly view of Arguments, since Arguments itself is ignored by XmlSerializer;
		/// the setter replaces the whole collection.
		/// </summary>
		public List<BCCommandArgument> ArgumentsSerialized {
			get
			{
				return Arguments.Cast <BCCommandArgument>().ToList();
			}
			set
			{
				Arguments = new BCCommandArgumentCollection();
				Arguments.AddRange(value);
			}
		}

		/// <summary>
		/// Arguments are matched to parameters by exact name, and the first match wins. Supplied
		/// arguments with no matching parameter are dropped. A required parameter with no argument
		/// logs an error and returns null. An optional parameter takes its default, or is left out
		/// when the default is BCArgumentValue.Null.
		/// </summary>
		public BCCommand CreateInstance(IEnumerable<IBCCommandArgument> args)
		{
			var arguments = new BCCommandArgumentCollection();
			foreach (var param in Parameters)
			{
				var argument = args.FirstOrDefault(arg => arg.Name == param.Name);
				if (argument == null)
				{
					if (!param.Optional)
					{
						_logger.Error("Missing argument for parameter " + param.Name);
						return null;
					}
					if (param.DefaultValue != BCArgumentValue.Null) argument = new BCCommandArgument(param.Name, param.DefaultValue);
				}
				if (argument != null) arguments.Add(argument);
			}

			// A shallow copy, so the instance shares Context and the cached parameter list with
			// the template.
			var result = (BCCommand)MemberwiseClone();
			result.Arguments = arguments;
			result.IsInstance = true;
			return result;
		}

		public IBCCommandResult Execute()
		{
			// Throws on a template that has not gone through CreateInstance.
			if (!IsInstance) throw new Exception("Not a command instance.");
			_logger.Debug("Executing " + Name + " (" + Arguments.ToCommaSeparatedList(a => a.Name + "=" + (string)a.Value) + ")");
			var result = ExecuteInternal();
			_logger.Debug("Executing " + Name + " completed");
			return result;
		}

		public IEnumerable<BCCommandParameter> DynamicParameters
		{
			get
			{
				var lst = new List<BCCommandParameter>();
				FillDynamicParameters(lst);
				return lst;
			}
		}
		/// <summary>
		/// Subclasses add parameters here; DynamicParameters builds a new list on each read and
		/// does not cache it.
		/// </summary>
		protected virtual void FillDynamicParameters(List<BCCommandParameter> lst) { }

		public IEnumerable<BCCommandParameter> Parameters
		{
			get
			{
				if (_cachedParameters == null) _cachedParameters = BuildParameters();
				return _cachedParameters;
			}
		}

		protected IList<BCCommandParameter> BuildParameters()
		{
			var lst = BuildParametersInternal();
			return lst.ToList();
		}

		public BCCommandArgument GetArgument(BCCommandParameter param)
		{
			// Arguments stays null on a template until CreateInstance or the serialization setter
			// fills it.
			if (Arguments == null) return null;
			return (BCCommandArgument)Arguments.Get(param);
		}

		protected ParsedData BuildCompleteParsedData()
		{
			var pd = Context.ParsedData ?? new ParsedData();
			if (Context.DeviceInstance != null) Context.DeviceInstance.AppendDeviceVariablesToParsedData(pd);
			return pd;
		}

		protected string ParsePattern(string patternString)
		{
			// A null or whitespace pattern is returned unchanged, without building parsed data.
			if (patternString.IsNullOrWhitespace()) return patternString;
			var pattern = new OutputPattern(patternString, false, false);
			var pd = BuildCompleteParsedData();
			return pattern.ApplyTo(pd, false);
		}
	}
}
