using System;
using System.Linq;
using System.Text;
using System.IO;

using IXNODEX;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.NetworkInformation;

namespace IXNODEX.Net
{
    public class HelperNet
    {
        public static void FetchAndStore(Uri url, System.IO.FileInfo filePath)
        {
            var buffer = new byte[8192];
            var request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.UseDefaultCredentials = true;

            using (var response = (HttpWebResponse)request.GetResponse())
            using (var source = response.GetResponseStream())
            using (var dest = new System.IO.FileStream(filePath.FullName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            using (var writer = new BinaryWriter(dest))
            {
                int length;
                while ((length = source.Read(buffer, 0, buffer.Length)) > 0)
                {
                    writer.Write(buffer, 0, length);
                }
            }
        }

        /// <summary>
        /// Downloads a file and throws an exception in case of an error containing the error response.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static FileInfo FetchHttpFileRetrieveErrorMsg(Uri url, System.IO.FileInfo filePath)
        {
            try
            {
                FetchAndStore(url, filePath);
                return filePath;
            }
            catch (WebException e) {
                string msg = "no response";
                if (e.Response != null)
                {
                    byte[] buffer = new byte[3000];
                    using (var errorResponse = e.Response)
                    using (var stream = errorResponse.GetResponseStream())
                    {
                        int total = 0, read;
                        while (total < buffer.Length && (read = stream.Read(buffer, total, buffer.Length - total)) > 0)
                            total += read;
                        msg = new ASCIIEncoding().GetString(buffer, 0, total);
                    }
                }
                throw new Exception(e.Flatten() + "\n\n" + msg); // overwrite and forward complete error message
            }
        }

        public static bool IsUrlAvailable(Uri url, bool allowRedirect = true)
        {
            var request = (HttpWebRequest)HttpWebRequest.Create(url);
            request.AllowAutoRedirect = allowRedirect;
            request.Timeout = 5000; //set the timeout to 5 seconds to keep the user from waiting too long for the page to load
            request.Method = "HEAD"; //Get only the header information -- no need to download any content

            try
            {
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (!allowRedirect)
                        if (response.StatusCode.In(HttpStatusCode.Found, HttpStatusCode.MovedPermanently, HttpStatusCode.TemporaryRedirect))
                            return false;

                    return true;
                }
            }
            catch
            { //Any exception will returns false.
                return false;
            }
        }

        [DllImport("iphlpapi.dll", ExactSpelling = true)]
        public static extern int SendARP(uint destIP, uint srcIP, byte[] macAddress, ref uint macAddressLength);

        public static string ReverseDNSLookup(string ip, bool returnOriginalIfNotFound = false)
        {
            return ReverseLookupInternal(ip) ?? (returnOriginalIfNotFound ? ip : null);
        }

        protected static string ReverseLookupInternal(string ip)
        {
            try
            {
                var entry = System.Net.Dns.GetHostEntry(ip);
                if (entry != null) return entry.HostName;
                return null;
            }
            catch (System.Net.Sockets.SocketException) {
                return null;
            }
        }

        /// <summary>
        /// Gets the MAC address.
        /// </summary>
        /// <param name="address">The address to get the MAC. We must be able to ping this address.</param>
        /// <returns>The MAC adress in a byte[] 6 long</returns>
        public static byte[] GetMacAddress(IPAddress address)
        {
            byte[] mac = new byte[6];

            // The length of the MAC address (6 bytes)
            uint macAddrLen = (uint)mac.Length;

            // Obtain the destination IP address (4 bytes - 32 bits)
            byte[] addrBytes = address.GetAddressBytes();
            uint destinationAddress = ((uint)addrBytes[3] << 24)
                                    + ((uint)addrBytes[2] << 16)
                                    + ((uint)addrBytes[1] << 8)
                                    + addrBytes[0];

            // Send the address request
            if (SendARP(destinationAddress, 0, mac, ref macAddrLen) != 0)
            {
                throw new Exception("The ARP request failed.");
            }

            // Return the result
            return mac;
        }

        public static string GetMacAddressString(IPAddress address)
        {
            byte[] mac = GetMacAddress(address);
            return Helper.Bytes.BytesToString(mac, true);
        }
    }
}
