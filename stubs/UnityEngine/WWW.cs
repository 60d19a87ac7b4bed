// Stand-in for Unity's UnityEngine.WWW: file paths and file:// URLs are read at once; http(s)
// URLs run as a background HttpWebRequest (a body makes it a POST; Mono honours http_proxy)
// that the coroutine polls through isDone. A URL whose host is an IP address other than
// loopback, or a host name that no loopback proxy takes, ends in an error and is never requested.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly string m_url;
		volatile bool done;
		byte[] data;
		string m_error;
		HttpWebRequest request;
		Texture2D m_texture;
		AssetBundle m_bundle;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			m_url = url;
			if (url == null) { Finish(null, "URL is null"); return; }
			Uri uri = null;
			bool web = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
			if (!web)
			{
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
				while (path.StartsWith("//")) path = path.Substring(1);
				if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
				else Finish(null, "Couldn't open file " + path);
				return;
			}
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { Finish(null, "Malformed URL"); return; }
			if (!Loopback(uri.Host) && !Proxied(uri))
			{
				Finish(null, "Cannot connect to destination host");
				return;
			}
			var t = new Thread(() => Fetch(uri, postData)) { IsBackground = true, Name = "WWW" };
			t.Start();
		}

		/// <summary>A loopback address, or the name localhost.</summary>
		static bool Loopback(string host)
		{
			host = host.Trim('[', ']');
			return IPAddress.TryParse(host, out IPAddress ip) ? IPAddress.IsLoopback(ip) : string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>A host name that the default proxy, itself on loopback, takes; an IP address never is.</summary>
		static bool Proxied(Uri uri)
		{
			if (IPAddress.TryParse(uri.Host.Trim('[', ']'), out IPAddress _)) return false;
			IWebProxy proxy = WebRequest.DefaultWebProxy;
			Uri via = proxy == null || proxy.IsBypassed(uri) ? null : proxy.GetProxy(uri);
			return via != null && via != uri && Loopback(via.Host);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		void Fetch(Uri uri, byte[] body)
		{
			try
			{
				request = (HttpWebRequest)WebRequest.Create(uri);
				request.Method = body == null ? "GET" : "POST";
				if (body != null)
				{
					request.ContentType = "application/x-www-form-urlencoded";
					request.ContentLength = body.Length;
					using (Stream s = request.GetRequestStream()) s.Write(body, 0, body.Length);
				}
				using (var response = (HttpWebResponse)request.GetResponse())
				{
					Read(response);
					Finish(data, null);
				}
			}
			catch (WebException e) when (e.Response is HttpWebResponse r)
			{
				using (r) { Read(r); Finish(data, (int)r.StatusCode + " " + r.StatusDescription); }
			}
			catch (Exception e) { Finish(null, e.Message); }
		}

		void Read(HttpWebResponse response)
		{
			using (Stream s = response.GetResponseStream()) using (var m = new MemoryStream()) { s.CopyTo(m); data = m.ToArray(); }
		}

		void Finish(byte[] bytes, string error) { data = bytes; m_error = error; done = true; }

		internal bool isDone => done;
		public string error => done ? m_error : null;
		public byte[] bytes => done && data != null ? data : new byte[0];
		public string text => done && data != null ? Assets.Text(data) : "";
		public Texture2D texture
		{
			get
			{
				if (m_texture == null) { m_texture = new Texture2D(2, 2); m_texture.LoadImage(bytes); }
				return m_texture;
			}
		}

		/// <summary>The downloaded data as a stand-in bundle (zip), or null when it is not one.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (m_bundle == null && done && data != null)
					m_bundle = AssetBundle.FromBytes(Path.GetFileNameWithoutExtension(m_url.Split('?')[0]), data);
				return m_bundle;
			}
		}

		public void Dispose()
		{
			try { if (!done) request?.Abort(); } catch (Exception) { }
		}
	}
}
