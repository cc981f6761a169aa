/*
 * Carries one item through the pipeline, either as unparsed raw data or as parsed data. Each
 * constructor stores its own copy of what it is given. IsParsed records which of RawData or Data
 * is set, and ForceReopen and ToString read that flag to choose.
 */
using System;

namespace IXNODEX.BalanceConnection
{
	public class PipelinePackage
	{
		public DateTime CreationDate { get; set; }
		public bool IsParsed { get; set; }
		public IPipelinePackageSource Source { get; set; }
		public string SourceName { get; set; }
		public PackageSourceModes SourceMode { get; set; }

		public ParsedData Data { get; private set; }
		/// <summary>
		/// Raw data of a package that has not been parsed yet.
		/// </summary>
		public RawData RawData { get; private set; }
		public bool Dismiss { get; set; }

		public bool ForceReopen
		{
			get
			{
				// Raw packages have no parsed data to ask, so they never force a reopen.
				if (!IsParsed) return false;
				return Data.ForceReopen;
			}
		}

		private PipelinePackage(IPipelinePackageSource source)
		{
			Source = source;
			CreationDate = DateTime.Now;
			// With a null source, SourceName stays null.
			if (source != null)
				SourceName = Source.Description;
		}

		public PipelinePackage(IPipelinePackageSource source, RawData rawData) : this(source)
		{
			// The package keeps its own copy, so later changes by the caller to rawData do not
			// reach it.
			RawData = rawData.Clone();
			IsParsed = false;
		}

		public PipelinePackage(IPipelinePackageSource source, ParsedData data) : this(source)
		{
			Data = data.Clone();
			// When the parsed data has no source mode, SourceMode keeps its enum default.
			if (data.SourceMode.HasValue)
				SourceMode = data.SourceMode.Value;
			IsParsed = true;
		}

		public override string ToString()
		{
			if (IsParsed)
			{
				return "Parsed " + Data.TemplateName + ": " + Data.ToString();
			}
			else return "Raw " + RawData.ToString();
		}
	}
}
