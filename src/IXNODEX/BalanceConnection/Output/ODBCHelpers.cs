using Microsoft.Win32;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace IXNODEX.BalanceConnection.Output
{
  /// <summary>
  /// A collection of helper methods for interacting with ODBC.
  /// </summary>
  public class ODBCHelpers
  {
    [DllImport("odbc32.dll")]
    static public extern int SQLDataSources(
    System.IntPtr EnvHandle, int Direction, StringBuilder ServerName,
    int ServerNameBufferLenIn, ref int ServerNameBufferLenOut,
    StringBuilder Driver, int DriverBufferLenIn, ref int DriverBufferLenOut);

    [DllImport("odbc32.dll")]
    static public extern int SQLAllocEnv(ref System.IntPtr EnvHandle);

    /// <summary>
    /// List defined ODBC sources with API.
    /// </summary>
    /// <returns>List of DSN=sourcename strings suitable for an ODBC connection string.</returns>
    static public List<string> ListODBCSourcesWithAPI()
    {
      System.IntPtr hEnv = System.IntPtr.Zero;  // handle of the environment (pointer-sized: 64-bit under 64-bit ODBC)
      List<string> sources = new List<string>();

      if (SQLAllocEnv(ref hEnv) != -1)
      {
        StringBuilder dsn = new StringBuilder(1024);
        StringBuilder desc = new StringBuilder(1024);
        int dsnlen = 0;
        int desclen = 0;

        // 32 = SQL_FETCH_FIRST_SYSTEM
        int ret = SQLDataSources(hEnv, 32, dsn, dsn.Capacity, ref dsnlen, desc, desc.Capacity, ref desclen);

        while (ret == 0)
        {
          sources.Add($"DSN={dsn}");
          // 1 = SQL_FETCH_NEXT
          ret = SQLDataSources(hEnv, 1, dsn, dsn.Capacity, ref dsnlen, desc, desc.Capacity, ref desclen);
        }
      }
      return sources;
    }

    /// <summary>
    /// Enumerate all configured ODBC data sources from registry.
    /// </summary>
    /// <returns>List of DSN=sourcename strings suitable for an ODBC connection string.</returns>
    static public List<string> ListODBCSources()
    {
      RegistryKey localMachine64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
      RegistryKey localMachine32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
      RegistryKey currentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);

      List<string> sources64 = ListODBCSources(localMachine64);
      sources64.AddRange(ListODBCSources(localMachine32));
      List<string> userSources = ListODBCSources(currentUser);

      if (sources64 == null)
      {
        return userSources;
      }
      else
      {
        if (userSources != null)
        {
          sources64.AddRange(userSources);
        }
        return sources64;
      }
    }

    /// <summary>
    /// List defined ODBC sources from the Registry.
    /// </summary>
    /// <returns>List of DSN=sourcename strings suitable for an ODBC connection string.</returns>
    static public List<string> ListODBCSources(RegistryKey registryRoot)
    {
      using (var softwareKey = registryRoot.OpenSubKey(@"Software"))
      {
        using (var odbcKey = softwareKey.OpenSubKey(@"ODBC"))
        {
          using (var odbciniKey = odbcKey.OpenSubKey(@"ODBC.INI"))
          {
            using (var dataSources = odbciniKey.OpenSubKey(@"ODBC Data Sources"))
            {
              List<string> result = new List<string>();
              if (dataSources == null)
                return result;
              foreach (var name in dataSources.GetValueNames())
              {
                result.Add($"DSN={name}");
              }
              return result;
            }
          }
        }
      }
    }
  }
}
