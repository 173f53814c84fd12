// Stand-in for the game server the client talks to (the real one can't be had here): a plain
// server on loopback with its state in memory. Paths are those of ServerManager.Api, JSON shapes
// those of RequestAndResponse. Settings: --urls, --seed (shuffles and picks), --idle-timeout
// (seconds, sent by loadBasicData). POST /test/nextDeal lets a test fix the next deal's cards and
// bonus picks; nothing else is canned.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer;

public static class ServerApp
{
    public static void Main(string[] args) => Create(args, out _).Run();

    public static WebApplication Create(string[] args, out Game game)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();
        game = new Game(int.Parse(app.Configuration["seed"] ?? "1"), app.Configuration["idle-timeout"] ?? "300",
            Path.Combine(AppContext.BaseDirectory, "cms.json"));

        Game state = game;
        app.MapGet("/api/guest/loadBasicData", () => Game.Ok(new[] { new { key = "IdealTimeOutInSeconds", value = state.IdleTimeout } }));
        app.MapPost("/api/guest/register", async (HttpRequest r) => state.Register(await Body(r)));
        app.MapPost("/api/guest/login", async (HttpRequest r) => state.Login(await Body(r)));
        app.MapGet("/cmsContent/{page}", (string page) => state.Page(page));
        app.MapPost("/test/nextDeal", async (HttpRequest r) => { state.FixNextDeal(await Body(r)); return Results.Ok(); });

        app.MapMethods("/api/player/{**path}", new[] { "GET", "POST", "PUT" }, async (string path, HttpRequest r) =>
        {
            string player = state.PlayerOf(r.Headers.Authorization.ToString());
            if (player == null) return Game.Fail(997, "Unauthorised Access");
            JsonNode body = await Body(r);
            return path switch
            {
                "getWalletBalance" => state.Balance(player),
                "refreshChips" => state.RefreshChips(player),
                "updateDenomination" => state.UpdateDenomination(player, body),
                "deleteAccount" => state.DeleteAccount(player),
                "gameConfigurationList" => state.GameList(player),
                "getPayTables" => Game.Ok(Game.PayTables),
                "gamePlay/deal" => state.Deal(player, body),
                "gamePlay/draw" => state.Draw(player, body),
                "getLeaderBoardDataV2" => state.Leaderboard(),
                _ => Results.NotFound(),
            };
        });
        return app;
    }

    static async Task<JsonNode> Body(HttpRequest r)
    {
        using var reader = new StreamReader(r.Body);
        string text = await reader.ReadToEndAsync();
        try { return string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) ?? new JsonObject(); }
        catch (JsonException) { return new JsonObject(); }
    }
}
