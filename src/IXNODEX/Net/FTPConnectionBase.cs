/*
 * Provides a base for FTP-style connections that holds the host and login, while subclasses supply
 * directory creation, upload and existence checks. The short overloads forward defaults: uploads
 * overwrite when newer, and existence checks pass no expected size.
 */
namespace IXNODEX.Net {
	public abstract class FTPConnectionBase {
		public string Hostname { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }

		public FTPConnectionBase() {

		}

		public FTPConnectionBase(string username, string password) : this() {
			this.Username = username;
			this.Password = password;
		}

		/// <summary>
		/// The constructors chain, so login values are set before the hostname.
		/// </summary>
		public FTPConnectionBase(string hostname, string username, string password) : this(username, password) {
			this.Hostname = hostname;
		}

		public void Put(string localFilePath, string remoteFilePath) {
			Put(localFilePath, remoteFilePath, true);
		}

		public bool FileExists(string remoteFilePath) {
			return FileExists(remoteFilePath, null);
		}

		public abstract void MakeDirectory(string path);
		
		public abstract void Put(string localFilePath, string remoteFilePath, bool overWriteIfNewer);

		public abstract bool FileExists(string remoteFilePath, long? shouldFileSize);
	}
}
