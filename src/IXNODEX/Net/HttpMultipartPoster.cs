using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using log4net;

namespace IXNODEX.Net
{
    /// <summary>
    ///     Posts a collection of key/value pairs (both keys and values are strings) to a URL as a multipart form.
    ///     Additional uploaded files are also uploaded as part of the multipart form.
    /// </summary>
    /// <remarks>
    ///     Use the <see cref="HttpMultipartPoster.Parameters" /> collection to add key/value string
    ///     pairs and files to be sent to the URL as a multi-part form.
    ///     Provide a url for a web page that can accept the keys and field/file contents as a
    ///     multipart form.
    /// </remarks>
    /// <example>
    ///     <code lang="C#">
    /// // Configure form details
    /// var poster = new HttpMultipartPoster() {
    ///       Url = url
    ///   };
    /// 
    /// // Add each key/value pair
    /// poster.Parameters.Add(HttpMultipartPoster.Parameter.String("myKey", "myValue"));
    /// poster.Parameters.Add(HttpMultipartPoster.Parameter.String("myKey2", "myValue2"));
    /// // Add a file with the indicated filename to the multipart form using that name as the Form key
    /// poster.Parameters.Add(HttpMultipartPoster.Parameter.File("fileContents", localFileName));
    /// 
    /// // Post the form and get the result
    /// var result = poster.Post();
    /// </code>
    /// </example>
    public class HttpMultipartPoster
    {
        private readonly string _boundaryString;
        private readonly byte[] _boundaryBytes;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(HttpMultipartPoster));

        /// <summary>
        ///     URL that should be posted to.
        /// </summary>
        public string Url { get; set; }

        public IList<HttpMultipartPoster.Parameter> Parameters { get; private set; }

        public HttpMultipartPoster()
        {
            _boundaryString = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            _boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + _boundaryString + "\r\n");
            Parameters = new List<Parameter>();
        }

        /// <summary>
        ///     Post the parameters as a multipart form to the provided
        ///     URL. File parameters are uploaded using the specified field name as part of the same multi-part form.
        /// </summary>
        public Result Post()
        {
            _logger.Debug(string.Format("Posting multi-part form data to {0}", Url));

            var wr = (HttpWebRequest)WebRequest.Create(Url);
            wr.ContentType = "multipart/form-data; boundary=" + _boundaryString;
            wr.Method = "POST";
            wr.KeepAlive = true;

            wr.Credentials = CredentialCache.DefaultCredentials;
            using (Stream rs = wr.GetRequestStream())
            {
                foreach (var item in Parameters)
                {
                    string paramName = item.Name;

                    rs.Write(_boundaryBytes, 0, _boundaryBytes.Length);
                    switch (item.Type)
                    {
                        case Parameter.ParameterType.String:

                            string paramFormat = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
                            string stringParamAssembled = string.Format(paramFormat, paramName, item.AsString);
                            byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(stringParamAssembled);
                            rs.Write(formitembytes, 0, formitembytes.Length);
                            break;

                        case Parameter.ParameterType.File:
                            var header = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
                            byte[] fileHeaderBytes = Encoding.UTF8.GetBytes(string.Format(header, paramName, item.FileName, "application/octet-stream"));
                            rs.Write(fileHeaderBytes, 0, fileHeaderBytes.Length);

                            var fileContents = item.AsBytes;
                            rs.Write(fileContents, 0, fileContents.Length);

                            break;
                    }
                }
                byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + _boundaryString + "--\r\n");
                rs.Write(trailer, 0, trailer.Length);
            }

            return ReceiveAnswer(wr);
        }

        private static Result ReceiveAnswer(HttpWebRequest wr)
        {

            WebResponse wresp = null;
            try
            {
                wresp = wr.GetResponse();
                Stream responseStream = wresp.GetResponseStream();
                StreamReader reader2 = new StreamReader(responseStream);

                string responseMessage = reader2.ReadToEnd();

                _logger.Debug(string.Format("File uploaded, server response is: {0}", responseMessage));

                if (responseMessage.Contains("\"Success\": false"))
                {
                    return new Result()
                    {
                        Success = false,
                        ResponseString = responseMessage
                    };
                }

                return new Result()
                {
                    Success = true,
                    ResponseString = responseMessage,
                    Exception = null
                };
            }
            catch (Exception ex)
            {
                _logger.Error("Error uploading file", ex);
                if (wresp != null)
                {
                    wresp.Close();
                    wresp = null;
                }
                return new Result()
                {
                    Success = false,
                    ResponseString = ex.Message,
                    Exception = ex
                };
            }
            finally
            {
                if (wresp != null)
                {
                    wresp.Close();
                }
            }
        }

        #region parameters for extension

        public class Result
        {
            public bool Success { get; set; }
            public string ResponseString { get; set; }
            public Exception Exception { get; set; }
        }

        public class Parameter
        {
            public enum ParameterType { String, File };
            private string _stringContent;
            private byte[] _byteContent;

            public string Name { get; private set; }
            public ParameterType Type { get; private set; }
            public string FileName { get; set; }

            public string AsString
            {
                get { return _stringContent; }
            }

            public byte[] AsBytes
            {
                get { return _byteContent; }
            }

            private Parameter()
            { }

            #region public Constructors
            /// <summary>
            ///     Create a new string parameter.
            /// </summary>
            /// <param name="parameterName">Parameter name to use in the request.</param>
            /// <param name="argumentValue">Value of the parameter.</param>
            /// <returns>New instance of <see cref="Parameter"/></returns>
            public static Parameter String(string parameterName, string argumentValue)
            {
                return new Parameter { Name = parameterName, Type = ParameterType.String, _stringContent = argumentValue };
            }

            /// <summary>
            ///     Add a file from a stream as a new parameter.
            /// </summary>
            /// <param name="parameterName">Parameter name to use in the request.</param>
            /// <param name="fileName">Filename to use in the request.</param>
            /// <param name="stream">The stream to read the file from.</param>
            /// <returns>New instance of <see cref="Parameter"/></returns>
            public static Parameter File(string parameterName, string fileName, Stream stream)
            {
                var reader = new BinaryReader(stream);
                var bytes = reader.ReadBytes((int)stream.Length);
                return File(parameterName, fileName, bytes);
            }

            /// <summary>
            ///     Add a file from local disk as a new parameter.
            /// </summary>
            /// <param name="parameterName">Parameter name to use in the request.</param>
            /// <param name="filePath">Path to the file.</param>
            /// <returns>New instance of <see cref="Parameter"/></returns>
            public static Parameter File(string parameterName, string filePath)
            {
                return HttpMultipartPoster.Parameter.File(parameterName,
                    Path.GetFileName(filePath),
                    System.IO.File.ReadAllBytes(filePath));
            }

            /// <summary>
            ///     Add a file as a new parameter from a byte array.
            /// </summary>
            /// <param name="parameterName">Parameter name to use in the request.</param>
            /// <param name="fileName">Filename to use in the request.</param>
            /// <param name="bytes">The file as a byte array to post.</param>
            /// <returns>New instance of <see cref="Parameter"/></returns>
            public static Parameter File(string parameterName, string fileName, byte[] bytes)
            {
                return new Parameter { Name = parameterName, Type = ParameterType.File, FileName = fileName, _byteContent = bytes };
            }
            #endregion
        }
        #endregion
    }
}
