// Stand-in of the game's message server (the game asks http://messages.example/game/index.php?lastMsgID=N): a small
// HTTP server on this machine. It serves the messages of a text file, messages.txt beside it unless a second
// argument names another, one a line as "id|heading|body" ('#' starts a comment line). A GET on any path answers the
// lines of the messages whose id is above the query's lastMsgID (all of them without one), in the same form.
// Usage: MessageServer PORT [FILE]   e.g. dotnet run --project stubs/MessageServer -- 8090
// The game reaches it with UNITY_WEB_HOSTS=messages.example=127.0.0.1:8090.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

int port = int.Parse(args[0]);
string file = (args.Length > 1) ? args[1] : Path.Combine(AppContext.BaseDirectory, "messages.txt");

HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("Message server on http://127.0.0.1:" + port + "/ serving " + file);

while (true)
{
	HttpListenerContext context = listener.GetContext();
	int lastId;
	if (!int.TryParse(context.Request.QueryString["lastMsgID"], out lastId))
	{
		lastId = int.MinValue;
	}

	string[] messages = File.ReadAllLines(file)
		.Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
		.Where(line => int.Parse(line.Split('|')[0]) > lastId)
		.ToArray();
	byte[] answer = Encoding.UTF8.GetBytes(string.Concat(messages.Select(line => line + "\n")));

	context.Response.ContentType = "text/plain; charset=utf-8";
	context.Response.ContentLength64 = answer.Length;
	context.Response.OutputStream.Write(answer, 0, answer.Length);
	context.Response.Close();
	Console.WriteLine(context.Request.Url + " -> " + messages.Length + " message(s)");
}
