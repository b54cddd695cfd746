// Plain stand-in for the house-ad server, which can't be had here: a small HttpListener on
// 127.0.0.1:8917 serving the promo XML and its PNG images from the www folder copied next to
// Stubs.dll. The game asks for its link with "/true" appended; that suffix is ignored.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public static class HouseAdServer
{
	public const string BaseUrl = "http://127.0.0.1:8917/";
	static HttpListener listener;

	/// <summary>Starts the server once (later calls do nothing) and returns its base URL.</summary>
	public static string Start()
	{
		lock (typeof(HouseAdServer)) {
			if (listener != null) return BaseUrl;
			HttpListener l = new HttpListener();
			l.Prefixes.Add(BaseUrl);
			l.Start();
			listener = l;
			Task.Run(() => Serve(l));
		}
		return BaseUrl;
	}

	public static void Stop()
	{
		lock (typeof(HouseAdServer)) {
			if (listener == null) return;
			listener.Close();
			listener = null;
		}
	}

	static async Task Serve(HttpListener l)
	{
		string root = Path.Combine(Path.GetDirectoryName(typeof(HouseAdServer).Assembly.Location), "HouseAds", "www") + Path.DirectorySeparatorChar;
		while (l.IsListening) {
			HttpListenerContext context;
			try { context = await l.GetContextAsync(); } catch (Exception) { return; }
			string path = context.Request.Url.AbsolutePath;
			if (path.EndsWith("/true")) path = path.Substring(0, path.Length - 5);
			string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
			HttpListenerResponse response = context.Response;
			try {
				if (file.StartsWith(root) && File.Exists(file)) {
					byte[] bytes = File.ReadAllBytes(file);
					response.ContentType = file.EndsWith(".png") ? "image/png" : "text/xml";
					response.ContentLength64 = bytes.Length;
					response.OutputStream.Write(bytes, 0, bytes.Length);
				} else {
					response.StatusCode = 404;
				}
				response.Close();
			} catch (Exception) { }
		}
	}
}
