// Replacement for the game's static files server (outside, can't be had): serves a folder's files over HTTP (GET, HEAD)
// on this machine's loopback; the folder is files/ beside this file (the pre-login JSON under <bundle version>/).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace StaticFiles
{
	public sealed class StaticFilesServer
	{
		readonly string _root;
		readonly TcpListener _listener;

		public int Port { get; }

		// Listens on the given port, or on a free one when that port is taken (by another process's server).
		public static StaticFilesServer Start(string folder, int port)
		{
			try { return new StaticFilesServer(folder, port); }
			catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse) { return new StaticFilesServer(folder, 0); }
		}

		// The files/ folder beside this file, found up from the program's folder.
		public static string FilesFolder()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string folder = Path.Combine(d.FullName, "stubs", "StaticFilesServer", "files");
				if (Directory.Exists(folder)) return folder;
			}
			throw new DirectoryNotFoundException("stubs/StaticFilesServer/files");
		}

		StaticFilesServer(string folder, int port)
		{
			_root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			_listener = new TcpListener(IPAddress.Loopback, port);
			_listener.Start();
			Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
			Task.Run(Accept);
		}

		async Task Accept()
		{
			while (true)
			{
				TcpClient client = await _listener.AcceptTcpClientAsync();
				_ = Task.Run(() => Answer(client));
			}
		}

		void Answer(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				string head = ReadHead(stream);
				string[] request = head.Split("\r\n")[0].Split(' ');
				if (request.Length < 2) return;
				string path = Uri.UnescapeDataString(request[1].Split('?')[0]).TrimStart('/');
				string file = Path.GetFullPath(Path.Combine(_root, path));
				bool found = file.StartsWith(_root, StringComparison.Ordinal) && File.Exists(file);
				byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not Found");
				string type = file.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? "application/json" : "application/octet-stream";
				string status = found ? "200 OK" : "404 Not Found";
				byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length
					+ "\r\nConnection: close\r\n\r\n");
				stream.Write(header, 0, header.Length);
				if (request[0] != "HEAD") stream.Write(body, 0, body.Length);
			}
		}

		static string ReadHead(NetworkStream stream)
		{
			var head = new StringBuilder();
			int b;
			while (head.Length < 16384 && (b = stream.ReadByte()) >= 0)
			{
				head.Append((char)b);
				if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") break;
			}
			return head.ToString();
		}
	}
}
