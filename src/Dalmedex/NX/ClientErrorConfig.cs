/*
 * Upload endpoints for client error reports; the last is a format string whose two placeholders
 * take a host and a port.
 */
namespace Dalmedex.NX
{
	public class ClientErrorConfig
	{
        public const string ClientErrorUploadURLTEST = "http://www.logs.example/api/log_error.php";
		public const string ClientErrorUploadURL = "http://192.168.1.2:1080/user/log_client.php";
		public const string ClientErrorOutURL = "http://203.0.113.10:1080/user/log_client.php";
		public const string ClientErrorOutAutoURL = "http://{0}:{1}/user/log_client.php";
	}
}
