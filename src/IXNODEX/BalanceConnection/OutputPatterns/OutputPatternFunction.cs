using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.OutputPatterns
{
	using System.Collections;

	/// <summary>
	/// Single command which can be called via 'RAWD.SETTINGS.USERTEXT[Command(Params)'. 
	/// </summary>
	public abstract class OutputPatternFunction
	{
		/// There will be instances of this class created via reflection and only the functions name property will be used.
		/// By that every command type can only be registered once by that name.
		/// <summary>
		/// Command name which has to be unique for all instances of command classes.
		/// </summary>
		public abstract string Name { get; }
		/// <summary>
		/// Parameters of this function. Is used to generate function strings in the editor, and can also narrow parameter types (not implemented yet)
		/// </summary>
		public IEnumerable<OutputPatternFunctionParameter> Parameters { get; private set; }

		protected abstract IEnumerable<OutputPatternFunctionParameter> GetParameters();

		public override string ToString()
		{
			return Name;
		}

		public void InitializeFunctionTemplate()
		{
			Parameters = GetParameters();
		}

		/// <summary>
		/// Calls a specific command and returns the result as a string.
		/// </summary>
		/// <remarks>
		/// The instance which is used for calling the command will be a copy of the instance created at registration time.
		/// This way we can implement internal state for each command, even if created via StructureMap dependency injection.
		/// </remarks>
		/// <param name="argumentValues">Values of the arguments passed to the function</param>
		/// <param name="context">Context of the pattern being processed</param>
		public string Call(IList<string> argumentValues, PatternProcessContext context)
		{
			// Simple auto-clone
			OutputPatternFunction instance = (OutputPatternFunction)this.MemberwiseClone();
			return instance.CallInternal(argumentValues, context);
		}

		protected abstract string CallInternal(IList<string> argumentValues, PatternProcessContext context);

		/// <summary>
		/// Returns pattern function code with commands parameters. 
		/// </summary>
		/// <remarks>
		/// Only functions with one parameter (the one where outputpatternvariable gets piped in) are usable at the moment, since the first parameter will always get the 
		/// specified variable as value. Implementing that could happen in this class, so its possible that a function has multiple parameters (as is with select()); and also auto
		/// filling of on parameter e.g.lastestData() is specified within the function class).
		/// </remarks>
		/// <param name="variableName"></param>
		/// <returns></returns>
		public virtual string GenerateCallString(string variableName)
		{
			List<string> parametersStr = new List<string>();
			foreach (OutputPatternFunctionParameter p in Parameters)
			{
				if (p.Optional) break; // Never generate optional parameters
				if (p.IsMainVariable) parametersStr.Add(variableName);
				else
				{
					if (p.DefaultValue != null) parametersStr.Add(p.DefaultValue);
					else if (p.DefaultValue != "") parametersStr.Add("[" + p.Name + "]");
				}
			}
			return Name + "(" + string.Join(",", parametersStr) + ")";
		}
	}
}
