// Stand-in for the game's server (Settings.Debug.serverURL, http://127.0.0.1:8642/): it keeps text files, one per
// URL path, in a folder. A POST stores the form field "text" under the request's path (ServerUtils.TextFile_Save),
// or the whole form when it has no such field (PushManager's device token),
// a GET answers the text stored there or 404 (ServerUtils.TextFile_Get, and any other file put in the folder).
// The tests and the player (--server FOLDER) start it; nothing else of the real server is rebuilt.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace BagIt.Server
{
	public sealed class GameServer : IDisposable
	{
		public const string Address = "http://127.0.0.1:8642/";

		readonly HttpListener listener = new HttpListener();
		readonly string folder;

		/// <summary>Starts answering at the address, keeping the files in the folder.</summary>
		public GameServer(string folder, string address = Address)
		{
			this.folder = Path.GetFullPath(folder);
			Directory.CreateDirectory(this.folder);
			listener.Prefixes.Add(address);
			listener.Start();
			Task.Run(Serve);
		}

		/// <summary>The file that holds what is stored under a URL path (e.g. "textfiles/KEY").</summary>
		public string FileOf(string path)
		{
			return Path.Combine(folder, Uri.UnescapeDataString(path).Trim('/').Replace("..", "_"));
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				Answer(context);
			}
		}

		void Answer(HttpListenerContext context)
		{
			string file = FileOf(context.Request.Url.AbsolutePath);
			byte[] body = new byte[0];
			if (context.Request.HttpMethod == "POST")
			{
				string form;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					form = reader.ReadToEnd();
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, HttpUtility.ParseQueryString(form)["text"] ?? form);
			}
			else if (File.Exists(file))
				body = File.ReadAllBytes(file);
			else
				context.Response.StatusCode = 404;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
