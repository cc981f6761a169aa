/*
 * Turns each parsed pipeline package into one HTTP request and returns the response body as the
 * result. ProcessPackageInternalDefaultScenario gets the request from BuildHttpRequest, which
 * applies UrlPattern and DataPattern to the package data. For GET the data is appended as a query
 * string, and for POST it is written as the body. Credentials are attached when a user name is
 * set. Settings come in through InitInternal and go back out through FillConfigurationInternal, so
 * both must handle the same fields.
 */
using System;
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Output port, sending pipeline packages as HTTP requests.
    /// </summary>
    public class HttpClientOutputPort : OutputPortWithScenarios<HttpClientOutputPortConfiguration>
    {
        #region Private fields

        /// <summary>
        /// Sets the request verb and also decides where the DataPattern output goes: the query
        /// string for Get, the body for Post. The constructor sets Get.
        /// </summary>
        private HttpClientMethods _httpMethod;

        private OutputPattern _urlPattern;

        /// <summary>
        /// Neither constructor sets this; only InitInternal or the setter do. BuildHttpRequest
        /// applies it to every package, whatever the method.
        /// </summary>
        private OutputPattern _dataPattern;

        private string _userName;
        private string _password;

        #endregion Private fields

        /// <summary>
        /// Gets or sets HTTP method of the request.
        /// </summary>
        public HttpClientMethods HttpMethod
        {
            get { return _httpMethod; }
            set { SetProperty(ref _httpMethod, value); }
        }

        public OutputPattern UrlPattern
        {
            get { return _urlPattern; }
            set { SetProperty(ref _urlPattern, value); }
        }

        public OutputPattern DataPattern
        {
            get { return _dataPattern; }
            set { SetProperty(ref _dataPattern, value); }
        }

        public string UserName
        {
            get { return _userName; }
            set { SetProperty(ref _userName, value); }
        }

        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        /// <summary>
        /// Initializes a new instance of the HttpClientOutputPort class.
        /// </summary>
        public HttpClientOutputPort() : this(null)
        {
        }

        /// <summary>
        /// Bearer token shared by every later request of this port; an empty value means none has
        /// been obtained yet. It is fetched only when both UserName and loginURL are non-blank.
        /// </summary>
        private string token = "";
        private string loginURL = "";
 
        /// <summary>
        /// Initializes a new instance of the HttpClientOutputPort class.
        /// </summary>
        public HttpClientOutputPort(OutputPattern urlPattern)
        {
            HttpMethod = HttpClientMethods.Get;
            UrlPattern = urlPattern;
        }

        #region IDisposable Support

        private bool _disposed = false;

        #region Protected section

        /// <summary>
        /// The flag makes repeat calls no-ops, and finally ensures the base class is disposed even
        /// if local cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            try
            {
                if (disposing)
                {
                }

                _disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion Protected section

        #endregion IDisposable Support

        #region OutputPortBaseApi implementation

        public override string Description
        {
            get { return Properties.Resources.HttpClientOutputPortDescription; }
        }

        #endregion OutputPortBaseApi implementation

        #region OutputPort implementation

        protected override Result CloseInternal()
        {
            // nothing to do
            return Result.Success();
        }

        protected override IXNODEX.Com.PortState CheckInternal()
        {
            return IXNODEX.Com.PortState.OK();
        }

        /// <summary>
        /// Probes write access by opening with OpenOrCreate, so a missing file is created as a side
        /// effect. Only UnauthorizedAccessException becomes an error state; other IO exceptions
        /// reach the caller.
        /// </summary>
        public static IXNODEX.Com.PortState CheckFileState(String filePath)
        {
            try
            {
                using (var fileStr = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
                {
                    return IXNODEX.Com.PortState.OK();
                }
            }
            catch (UnauthorizedAccessException e)
            {
                return IXNODEX.Com.PortState.Error(e, BalanceConnection.Output.Properties.Resources.CannotOpenFile, filePath);
            }
        }

        #endregion OutputPort implementation

        #region OutputPort class implementation

        protected override void WaitTillNonPendingInternal()
        {
            // nothing need
        }

        /// <summary>
        /// Unparsed packages return Waiting and no request is sent. Failures fall into two groups:
        /// building the request (pattern, token, writing the POST body) and getting or reading the
        /// response. Both are logged and returned as Result.Error with the exception message rather
        /// than thrown.
        /// </summary>
        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            if (!package.IsParsed)
                return Result.Waiting();

            HttpWebRequest request; 
            try
            {
                request = BuildHttpRequest(package);
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed building http request: {ex.Message}");
                return Result.Error(ex.Message);
            }

            _logger.Debug($"Sending HTTP request to '{request.RequestUri}'");
            try
            {
                // GetResponse throws WebException for non-success status codes as well as for
                // network failures, so an HTTP error status also ends in the catch below.
                string responseText;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                    responseText = reader.ReadToEnd();

                _logger.Debug($"Received HTTP response: {responseText}");
                return Result.Success(responseText);
            }
            catch (Exception ex)
            {
                _logger.Error($"Failed reading http response: {ex.Message}");
                return Result.Error(ex.Message);
            }
        }

        /// <summary>
        /// GET example: url "/api/w" and data "id=5&amp;kg=12" give "/api/w?id=5&amp;kg=12". The
        /// data is appended as it is, so the pattern output must already be URL-encoded. Without a
        /// data pattern, GET sends the url alone and POST an empty body.
        /// </summary>
        private HttpWebRequest BuildHttpRequest(PipelinePackage package)
        {
            var url = UrlPattern.ApplyTo(package.Data);
            var data = DataPattern?.ApplyTo(package.Data) ?? "";

            if (HttpMethod == HttpClientMethods.Get && DataPattern != null)
            {
                url = url + "?" + data;
            }

            _logger.Debug($"Building HTTP request: url = {url}");
            var httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.AllowAutoRedirect = true;
            httpRequest.CachePolicy =
                new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            // By default this sends the process account's Windows credentials. When a user name is
            // configured, assigning Credentials below replaces them.
            httpRequest.UseDefaultCredentials = true;

            if (!UserName.IsNullOrWhitespace())
            {
                if (!loginURL.IsNullOrWhitespace())
                {
                    if (token.IsNullOrWhitespace())
                    {
                        token = GetToken(package);
                    }
                    else
                    {
                        httpRequest.Headers["Authorization"] = "Bearer " + token;
                    }
                }
                httpRequest.Credentials = new NetworkCredential(UserName, Password);
            }

            // The POST body is written during the build step. GetRequestStream opens the
            // connection before GetResponse is called, so a write failure is reported as a build
            // failure.
            if (HttpMethod == HttpClientMethods.Post)
            {
                _logger.Debug($"Building HTTP request: data = {data}");
                // ContentLength comes from the encoded byte count, not the character count; the
                // two differ for multi-byte characters.
                byte[] dataBytes = EncodingFB.GetBytes(data);
                httpRequest.Method = "POST";
                httpRequest.ContentType = DetermineContentType(data);
                httpRequest.ContentLength = dataBytes.Length;

                using (Stream writeData = httpRequest.GetRequestStream())
                {
                    writeData.Write(dataBytes, 0, dataBytes.Length);
                }
            }

            return httpRequest;
        }

        #endregion OutputPort class implementation

        #region OutputPort class configuration

        /// <summary>
        /// Base settings are applied first, then this port's five fields; FillConfigurationInternal
        /// writes the same five back.
        /// </summary>
        protected override void InitInternal(HttpClientOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);

            HttpMethod = cfg.HttpMethod;
            UrlPattern = cfg.UrlPattern;
            DataPattern = cfg.DataPattern;
            UserName = cfg.UserName;
            Password = cfg.Password;
        }

        protected override void FillConfigurationInternal(HttpClientOutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            cfg.HttpMethod = HttpMethod;
            cfg.UrlPattern = UrlPattern;
            cfg.DataPattern = DataPattern;
            cfg.UserName = UserName;
            cfg.Password = Password;
        }

        #endregion OutputPort class configuration

        #region Helpers

        /// <summary>
        /// Infers the Content-Type from the shape of the text. "{"kg":12}" gives application/json,
        /// and "id=5&amp;kg=12" gives form-urlencoded. "kg=12" has no '&amp;', so it gives
        /// text/plain. Blank data throws, which fails the POST build and comes back as
        /// Result.Error.
        /// </summary>
        private string DetermineContentType(string postData)
        {
            if (string.IsNullOrWhiteSpace(postData))
                throw new ArgumentException("Post data cannot be null or empty.");

            if (postData.TrimStart().StartsWith("{") && postData.TrimEnd().EndsWith("}"))
                return "application/json";
            if (postData.Contains("=") && postData.Contains("&"))
                return "application/x-www-form-urlencoded";

            return "text/plain";
        }

        /// <summary>
        /// Posts the user name and password as a JSON object to a fixed login address and returns
        /// the token property of the JSON reply. On a WebException the error body is logged and the
        /// exception is rethrown, so the caller reports it as a build failure.
        /// </summary>
        private string GetToken(PipelinePackage package)
        {
            var url = UrlPattern.ApplyTo(package.Data);
            var authUrl = @"https://auth.example/api/v1/auth/login";
            var httpRequest = (HttpWebRequest)WebRequest.Create(authUrl);
            httpRequest.Method = "POST";
            httpRequest.ContentType = "application/json";

            var data = new { username = UserName, password = Password };
            var jsonData = JsonConvert.SerializeObject(data);

            var dataBytes = System.Text.Encoding.UTF8.GetBytes(jsonData);
            using (var stream = httpRequest.GetRequestStream())
            {
                stream.Write(dataBytes, 0, dataBytes.Length);
            }

            try
            {
                var response = (HttpWebResponse)httpRequest.GetResponse();
                using (var stream = new StreamReader(response.GetResponseStream()))
                {
                    var result = stream.ReadToEnd();
                    dynamic json = JsonConvert.DeserializeObject(result);
                    return json.token;
                }
            }
            catch (WebException ex)
            {
                using (var stream = new StreamReader(ex.Response.GetResponseStream()))
                {
                    string errorResult = stream.ReadToEnd();
                    _logger.Error($"Authentication failed: {errorResult}");
                }
                throw;
            }
        }
        #endregion Helpers

        /// <summary>
        /// One logger shared by all instances of this port type.
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(HttpClientOutputPort));
    }
}
