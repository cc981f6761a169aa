/*
 * Holds an operation's outcome: a success flag fixed at construction, an optional result object,
 * and three Itemization lists for errors, warnings and infos, which ToString renders as labelled
 * sections. Cloning copies each list through its own TypedClone but shares the same result object.
 */
using System;
using System.Xml.Serialization;
using System.Text;

namespace IXNODEX
{
	public class GeneralActionResult<ResultObjectType> : ICloneable
		where ResultObjectType : class
	{
		public GeneralActionResult(bool success)
		{
			Success = success;

			Errors = new Itemization();
			Warnings = new Itemization();
			Infos = new Itemization();
		}

		public bool Success { get; private set; }

		/// <summary>
		/// XmlIgnore keeps the result object out of XML serialization.
		/// </summary>
		[XmlIgnore]
		public ResultObjectType ResultingObject { get; set; }

		public Itemization Errors { get; private set; }
		public Itemization Warnings { get; private set; }
		public Itemization Infos { get; private set; }

		public string ErrorsAsString => Errors.ToString("\n");
		public string WarningsAsString => Warnings.ToString("\n");
		public string InfosAsString => Infos.ToString("\n");

		/// <summary>
		/// A section with no items is left out entirely, so a result with no messages renders as an
		/// empty string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder me = new StringBuilder();

			if (Errors.Count > 0)
			{
				me.AppendLine("Errors:");
				me.AppendLine(ErrorsAsString);
				me.AppendLine("");
			}

			if (Warnings.Count > 0)
			{
				me.AppendLine("Warnings:");
				me.AppendLine(WarningsAsString);
				me.AppendLine("");
			}

			if (Infos.Count > 0)
			{
				me.AppendLine("Infos:");
				me.AppendLine(InfosAsString);
				me.AppendLine("");
			}

			return me.ToString();
		}

		public object Clone()
		{
			return TypedClone();
		}

		public GeneralActionResult<ResultObjectType> TypedClone()
		{
			GeneralActionResult<ResultObjectType> clone = new GeneralActionResult<ResultObjectType>(Success);

			clone.ResultingObject = this.ResultingObject;

			clone.Errors = this.Errors.TypedClone();
			clone.Warnings = this.Warnings.TypedClone();
			clone.Infos = this.Infos.TypedClone();

			return clone;
		}
	}
}
