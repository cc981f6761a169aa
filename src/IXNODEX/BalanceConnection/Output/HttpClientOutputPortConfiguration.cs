using IXNODEX.BalanceConnection.Com;
using System;
using System.Configuration;

namespace IXNODEX.BalanceConnection.Output
{
  /// <summary>
  /// Configuration class describing a http client output port (Standard output configuration).
  /// </summary>
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [Serializable]
  public class HttpClientOutputPortConfiguration : OutputConfiguration
  {
    //-----------------------------------------------------------------
    private HttpClientMethods _httpMethod;

    /// <summary>
    /// What http method should be used to call the target server.
    /// </summary>
    public HttpClientMethods HttpMethod
    {
      get { return _httpMethod; }
      set { SetProperty(ref _httpMethod, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _urlPattern;

    /// <summary>
    /// Output pattern for creating the URL to post or retrieve from.
    /// </summary>
    public OutputPattern UrlPattern
    {
      get { return _urlPattern; }
      set { SetProperty(ref _urlPattern, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _dataPattern;

    /// <summary>
    /// Output pattern for creating the HTTP POST data.
    /// </summary>
    public OutputPattern DataPattern
    {
      get { return _dataPattern; }
      set { SetProperty(ref _dataPattern, value); }
    }
    //-----------------------------------------------------------------
    private string _userName;

    /// <summary>
    /// Username to authenticate for calling servers.
    /// </summary>
    public string UserName
    {
      get { return _userName; }
      set { SetProperty(ref _userName, value); }
    }
    //-----------------------------------------------------------------
    private string _password;

    /// <summary>
    /// Password to authenticate for calling servers.
    /// </summary>
    public string Password
    {
      get { return _password; }
      set { SetProperty(ref _password, value); }
    }
    //-----------------------------------------------------------------
  }
}
