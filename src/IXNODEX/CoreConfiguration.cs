/*
 * Process-wide settings kept in static fields that the rest of the program reads directly, with
 * derived flags recomputed from them on each read. Calling InitializeProgram or
 * InitializeAppDomain hooks unhandled exceptions to the console and the log.
 */
using System;
using log4net;
using System.Reflection;

namespace IXNODEX
{ 
	public enum ProgramType { None, EntityMaintenance, Services, GuiServices, COM, Sync };

	public static class CoreConfiguration
	{
		/// <summary>
		/// Provide a way to be able to run directly off our database without going via a server layer
		/// </summary>
		public static bool DisableSageAccess = false;

		public static bool SimulateExternalServer = false;
		public static bool OnExternalServerWEB3 = false;
		public static bool OnExternalServerCN = false;
		/// <summary>
		/// True when any external-server flag is set; DirectSageConnection negates it, so setting
		/// any one flag turns direct access off.
		/// </summary>
		public static bool OnExternalServerAny
		{
			get
			{
				return (SimulateExternalServer || OnExternalServerCN || OnExternalServerWEB3);
			}
		}

		public static bool DirectSageConnection
		{
			get
			{
				return !OnExternalServerAny;
			}
		}

		public static ProgramType ProgramType { get; set; }
		public static bool OnExternalProduction { get; set; }
		public static bool MayShowCodeDetailsForced { get; set; }
		public static bool MayShowCodeDetails
		{
			get
			{
				// Recomputed on each read, so a change to any of the three inputs applies at once.
				return (MayShowCodeDetailsForced || Helper.Environment.IsOnIXNODEXComputer || OnExternalProduction);
			}
		}
		public static string StationName { get; set; }

		public static DateTime AMEquipmentSafeDateStandard = new DateTime(2017, 12, 01, 0, 0, 0);

		public static bool AuditMode = false;
		public static bool CheckForMissingRollbackOrCommit = true;
		public static string ApplicationName;
		public static string AssemblyVersion
		{
			get
			{
				// Gives the version of the assembly whose code reads this property, so callers in
				// different assemblies may get different values.
				Assembly _Assembly = System.Reflection.Assembly.GetCallingAssembly();
				System.Reflection.AssemblyName _AssemblyName = _Assembly.GetName();
				return _AssemblyName.Version.ToString();
			}
		}

		static CoreConfiguration()
		{
			// GetEntryAssembly returns null when the process was started from unmanaged code,
			// hence the fallback.
			System.Reflection.Assembly a = System.Reflection.Assembly.GetEntryAssembly() ?? System.Reflection.Assembly.GetCallingAssembly();
			ApplicationName = a.GetName().Name;
		}

		public static void InitializeProgram()
		{
			InitializeAppDomain(AppDomain.CurrentDomain);
		}

		public static void InitializeAppDomain(AppDomain ad)
		{
			// Each call adds another subscription, so initializing the same domain twice reports
			// every exception twice.
			ad.UnhandledException += DefaultUnhandledExceptionHandler;
		}

		private static void DefaultUnhandledExceptionHandler(object sender, System.UnhandledExceptionEventArgs e)
		{
			// Written before the try, so console output survives a logging failure, which is
			// swallowed so the handler itself never throws.
			System.Console.WriteLine("Thread exception: " + ((Exception)e.ExceptionObject).Flatten());

			try
			{
				ILog _Log = LogManager.GetLogger(typeof(CoreConfiguration));
				_Log.Error("Thread exception: " + ((Exception)e.ExceptionObject).Flatten());
			}
			catch {
				// We are lost anyway ... 
			}			
		}

		public const bool UseBatching = true;

		public static string CefSharpResourcePath { get; set; } = null;
	}
}
