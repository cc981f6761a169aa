using System;
using System.Xml.Serialization;

namespace IXNODEX
{
	/// <summary>
	/// Extensions to GeneralActionResult.
	/// Use as follows: "GeneralActionResult.ForSuccess(stuff)"
	/// </summary>
	public static class GeneralActionResult
	{
		public static GeneralActionResult<ResultObjectType> ForSuccess<ResultObjectType>(ResultObjectType resultingObject, params string[] infos) where ResultObjectType : class
		{
			var gar = new GeneralActionResult<ResultObjectType>(true);
			gar.ResultingObject = resultingObject;
			gar.Infos.AddRange(infos);
			return gar;
		}
	}

	/// <summary>
	/// Used to propagate the result of an action together with it's state.
	/// Allows to return more informative statements if success returns true.
	/// You may also add infos (like important loggings) which may be nice without being an error.
	/// </summary>
	/// <example>
	/// 	var result = new GeneralActionResult<AbstractBcmConnection>(false);
	///   result.Errors.Add("xy fehlgeschlagen");
	///   result.Infos.Add("stack trace:");
	///   result.Infos.Add(ex.StackTrace);
	/// </example>
	/// <typeparam name="ResultObjectType"></typeparam>
	public class GeneralActionResult<ResultObjectType> : ICloneable where ResultObjectType : class
	{
		public GeneralActionResult(bool success)
		{
			Success = success;
			Errors = new Itemization();
			Warnings = new Itemization();
			Infos = new Itemization();
		}

		/// <summary>
		/// True if the operation succeeded (or class like AbstractBcmConnection are supported), otherwise false.
		/// </summary>
		public bool Success { get; private set; }

		/// <summary>
		/// The result of the action, this could be a bcm connection, for example. Could be null, but isn't in most cases.
		/// </summary>
		[XmlIgnore]
		public ResultObjectType ResultingObject { get; set; }



		public Itemization Errors { get; private set; }

		public Itemization Warnings { get; private set; }

		public Itemization Infos { get; private set; }


		/// <summary>
		/// Combines all detailed errors (may be empty).
		/// </summary>
		public string ErrorsAsString { get { return Errors.ToString("\n"); } }

		/// <summary>
		/// Combines all warnings (may be empty).
		/// </summary>
		public string WarningsAsString { get { return Warnings.ToString("\n"); } }

		/// <summary>
		/// Combines all infos (may be empty).
		/// </summary>
		public string InfosAsString { get { return Infos.ToString("\n"); } }





		public object Clone()
		{
			return this.TypedClone();
		}

		public GeneralActionResult<ResultObjectType> TypedClone()
		{
			var clone = new GeneralActionResult<ResultObjectType>(Success);
			clone.ResultingObject = ResultingObject; // will receive deep clone when inherited
			clone.Errors = Errors.TypedClone();
			clone.Warnings = Warnings.TypedClone();
			clone.Infos = Infos.TypedClone();
			return clone;
		}
	}
}
