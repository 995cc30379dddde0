// A plain stand-in for the Squeezebox server: answers the library's JSON-RPC commands from library.json.
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;

StubServer.Start(args.Length > 0 ? int.Parse(args[0]) : 9000);
Thread.Sleep(Timeout.Infinite);

public static class StubServer
{
    static readonly JsonNode Library = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "library.json")));

    public static HttpListener Start(int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://localhost:{port}/");
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                try
                {
                    var request = JsonNode.Parse(context.Request.InputStream);
                    request["result"] = JsonSerializer.SerializeToNode(Answer(request["params"][0].ToString(), request["params"][1].AsArray().Select(word => word.ToString()).ToArray()));
                    await context.Response.OutputStream.WriteAsync(JsonSerializer.SerializeToUtf8Bytes(request));
                }
                catch
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        });
        return listener;
    }

    static JsonArray Items(string name) => Library[name].AsArray();

    static Dictionary<string, object> Answer(string playerId, string[] command)
    {
        // A loop with no items is left out of the answer, as the server does.
        Dictionary<string, object> Loop(string name, IEnumerable<JsonNode> items)
        {
            var page = items.Skip(int.Parse(command[1])).Take(int.Parse(command[2])).ToList();
            return page.Count > 0 ? new() { [name] = page } : new();
        }
        return command[0] switch
        {
            "serverstatus" => new() { ["info total albums"] = Items("albums").Count, ["info total artists"] = Items("artists").Count },
            "albums" => Loop("albums_loop", Items("albums")),
            "artists" => Loop("artists_loop", Items("artists")),
            "titles" => Loop("titles_loop", Items("titles").Where(song => command.Contains("album_id:" + song["album_id"]))),
            "players" => Loop("players_loop", Items("players")),
            "status" => Loop("playlist_loop", Library["playlists"][playerId].AsArray().Select(id => Items("titles").Single(song => (int)song["id"] == (int)id))),
            _ => throw new ArgumentException(command[0]),
        };
    }
}
