using System.Net.Http.Json;
using System.Text.Json.Nodes;
using GameServer;
using Microsoft.AspNetCore.Builder;
using TalviRio.Start;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests;

/// <summary>The game server stand-in, in this process on a free loopback port.</summary>
public sealed class Server
{
    public static readonly Server Shared = new("300");
    public string Url { get; }
    public GameServer.Game State { get; }
    readonly HttpClient http = new();

    public Server(string idleTimeout, int seed = 7)
    {
        WebApplication app = ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0", "--seed", seed.ToString(), "--idle-timeout", idleTimeout }, out GameServer.Game state);
        app.StartAsync().Wait();
        State = state;
        Url = app.Urls.First();
    }

    public JsonNode Call(string path, object body, string token = null)
    {
        var request = new HttpRequestMessage(HttpMethod.Post, Url + path) { Content = JsonContent.Create(body) };
        if (token != null) request.Headers.TryAddWithoutValidation("Authorization", token);
        string reply = http.Send(request).Content.ReadAsStringAsync().Result;
        return reply == "" ? null : JsonNode.Parse(reply);
    }

    /// <summary>Registers a player and returns the raw login reply.</summary>
    public string Login(string name)
    {
        Call("/api/guest/register", new { userName = name, password = "pw" });
        return Call("/api/guest/login", new { userName = name, password = "pw" }).ToJsonString();
    }
}

public abstract class GameTest
{
    protected Server Server = Server.Shared;
    protected readonly string Prefs = Directory.CreateTempSubdirectory("prefs").FullName;
    protected readonly string Name = "p" + Guid.NewGuid().ToString("N")[..8];

    /// <summary>Starts the game as the start does: scene 0, then the frames.</summary>
    protected void Start() => Program.Boot(Server.Url, Prefs);

    /// <summary>Saves a login reply as SplashLogin does, so the splash goes straight to the dashboard.</summary>
    protected string StartLoggedIn(string name)
    {
        string reply = Server.Login(name);
        Host.PrefsFolder = Prefs;
        PlayerPrefs.SetString("DirectLoginData", reply);
        Start();
        Assert.True(Host.RunUntil(() => Host.ActiveScene == 2, 10), "dashboard");
        return JsonNode.Parse(reply)["responsePacket"]["secreteKey"].ToString();
    }

    /// <summary>Logs in and opens the game of the dashboard's N-th cell; returns the token.</summary>
    protected string EnterGame(int cell)
    {
        string token = StartLoggedIn(Name);
        Host.Run(0.5f);
        Host.Click("gameListPrefab(Clone)#" + cell);
        Assert.True(Until(() => Host.ActiveScene == 3, 1));
        Host.Run(1);
        return token;
    }

    protected static bool Until(Func<bool> condition, float seconds = 10) => Host.RunUntil(condition, seconds);
    protected static bool Shown(string path) => Host.Find(path) is GameObject go && go.activeInHierarchy;
    protected static string Text(string path) => Host.Text(path);
}
