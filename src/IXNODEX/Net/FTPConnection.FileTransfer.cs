/*
 * Uploads files and creates directories on an FTP server through FtpWebRequest. Each operation
 * builds a fresh request via GetNewHandle with the connection's credentials and binary mode, sends
 * it and closes the response. Put can first ask the server for the remote file's size to skip
 * uploads that are already present.
 */
using System;
using System.Net;
using System.IO;

namespace IXNODEX.Net {
	public class FTPConnection : FTPConnectionBase
	{
        string _lastPath = null;

        FtpWebRequest GetNewHandle(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(path);
            request.Credentials = new NetworkCredential(Username, Password);
            request.UseBinary = true;
            request.Method = method;
            // _lastPath keeps the URL of the most recent request, whatever its method.
            _lastPath = path;
            return request;
        }

        public override void MakeDirectory(string path)
        {
            FtpWebRequest request = GetNewHandle(path, WebRequestMethods.Ftp.MakeDirectory);
            FtpWebResponse response = (FtpWebResponse)request.GetResponse();
            response.Close();
        }

        public override void Put(string localFilePath, string remoteFilePath, bool overWriteIfNewer)
        {
            using (FileStream fs = File.OpenRead(localFilePath)) {
                // With overwriting off, a remote file whose size equals the local length counts as
                // already uploaded, so nothing is sent. A missing file or a size mismatch leads to
                // an upload.
                if (!overWriteIfNewer) {
                    // check file on server and skip if exists
                    if (FileExists(remoteFilePath, fs.Length)) return;
                }

                byte[] fileContents = new byte[fs.Length];
                fs.Read(fileContents, 0, (int)fs.Length);

                PutByteArray(remoteFilePath, fileContents);
            }
        }

        protected void PutByteArray(string remoteFilePath, byte[] ba)
        {
            FtpWebRequest request = GetNewHandle(remoteFilePath, WebRequestMethods.Ftp.UploadFile);

            // The body must be written and the request stream closed before GetResponse, which
            // completes the upload.
            Stream requestStream = request.GetRequestStream();
            BinaryWriter stream = new BinaryWriter(requestStream);
            stream.Write(ba, 0, ba.Length);
            stream.Close();
            requestStream.Close();

            FtpWebResponse response = (FtpWebResponse)request.GetResponse();

            response.Close();
        }

        public override bool FileExists(string remoteFilePath, long? shouldFileSize)
        {
            // see: http://stackoverflow.com/questions/8033235/how-can-get-an-ftp-files-size-without-jumping-the-ftp-server-to-binary-mode

            FtpWebRequest request = GetNewHandle(remoteFilePath, WebRequestMethods.Ftp.GetFileSize);

            // Check if file exists:
            try
            {
                // Any failure, such as the server reporting the file as missing, yields false.
                // With shouldFileSize null only existence is checked. With a value, a 10-byte file
                // checked against an expected 12 returns false.
                using (var response = (FtpWebResponse)request.GetResponse()) {
                    long fileLength = response.ContentLength;

                    // filesize check requested?
                    if (shouldFileSize.HasValue && fileLength != shouldFileSize) return false;
                }
            }
            catch (Exception) {
                return false;
            }

            return true;
        }
	}
}
