/*
 * Groups two sets of constants: byte codes for ASCII control characters, from SOH 0x01 to CAN
 * 0x18, and the names of environment variables for temp folders, user, domain and host.
 */
namespace IXNODEX
{
	public static class ASCIICharacters
	{
		public const byte SOH = 0x01;
		public const byte STX = 0x02;
		public const byte EOT = 0x04;
		public const byte ACK = 0x06;
		public const byte LF  = 0x0A;
		public const byte CR  = 0x0D;
		public const byte NAK = 0x15;
		public const byte CAN = 0x18;		
	}

	public static class EnvironmentVariables
	{
		public const string TMP = "TMP";
		public const string TEMP = "TEMP";
		public const string USERNAME = "USERNAME";
		public const string USERDOMAIN = "USERDOMAIN";
		public const string USER = "USER";
		public const string HOSTNAME = "HOSTNAME";
	}
}
