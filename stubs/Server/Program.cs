// Stand-in for the game's server. A GET for any path answers the file of that name in the folder it is
// given (question sets, the version list, the settings file, game images). POSTs to .../register,
// .../update_score and .../get_leaderboard keep the players in memory. The game reaches it through
// http_proxy. Usage: dotnet run --project stubs/Server -- PORT FOLDER
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

public class GameServer
{
	class Player { public string name, key; public long best; }

	public static void Main(string[] args) => Start(int.Parse(args[0]), args[1]).WaitForShutdown();

	public static WebApplication Start(int port, string folder)
	{
		var players = new Dictionary<string, Player>();
		var builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		var app = builder.Build();
		app.Urls.Add("http://127.0.0.1:" + port);
		app.MapGet("/{**path}", (string path) =>
		{
			var file = Path.GetFullPath(Path.Combine(folder, Path.GetFileName(path ?? "")));
			return File.Exists(file) ? Results.File(file) : Results.NotFound();
		});
		app.MapPost("/{**path}", async (string path, HttpRequest request) =>
		{
			var asked = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
			string id = (string)asked["dId"];
			lock (players)
			{
				players.TryGetValue(id, out var player);
				switch (Path.GetFileName(path))
				{
					case "register":
						player ??= players[id] = new Player { key = Guid.NewGuid().ToString("N") };
						player.name = (string)asked["pName"];
						return Results.Json(new { result = true, data = new { dId = id, player.key } });
					case "update_score":
						string score = (string)asked["score"];
						var hash = Convert.ToHexStringLower(SHA1.HashData(Encoding.ASCII.GetBytes(score + player?.key)));
						if (player == null || hash != (string)asked["hash"]) return Results.Json(new { result = false }, statusCode: 403);
						player.name = (string)asked["pName"];
						player.best = Math.Max(player.best, long.Parse(score));
						return Results.Json(new { result = true });
					case "get_leaderboard":
						var board = players.Values.OrderByDescending(p => p.best).ToList();
						if (player == null) return Results.Json(new { result = false });
						return Results.Json(new
						{
							result = true,
							data = new
							{
								leaderboard = board.Select(p => new { p.name, highscore = p.best }),
								position = new[] { new { rank = board.IndexOf(player) + 1, player.name, highscore = player.best } },
							},
						});
				}
				return Results.NotFound();
			}
		});
		app.Start();
		return app;
	}
}
