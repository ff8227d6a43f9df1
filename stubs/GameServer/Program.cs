// Stand-in for the game's HTTP server: the pages HttpReq calls (<base URL><Name>.aspx), accounts kept in memory.
// Requests carry the JSON of the request class in the form field ReqData (GET pages carry none); answers are the
// JSON of the response class, or the plain text "Error" for a bad request (HttpReq retries on it, then fails).
// Settings: --port N or GAME_SERVER_PORT (default 5080, 0 picks a free one), GAME_SERVER_VERSION (default "1.0",
// GameConfig.GameVersion), GAME_SERVER_AD_PROB (default "0.3", the chance 0..1 of an ad after a match).
using System.Text.Json;

var port = args.SkipWhile(a => a != "--port").Skip(1).FirstOrDefault()
    ?? Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5080";
var version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") ?? "1.0";
var adProb = Environment.GetEnvironmentVariable("GAME_SERVER_AD_PROB") ?? "0.3";

var accounts = new Dictionary<string, Account>();
string Id(JsonElement r) => r.GetProperty("AccountID").GetString() is { Length: > 0 } id ? id : throw new FormatException();
Account Known(JsonElement r) => accounts[Id(r)];

// Weekly ranking reset: Monday 00:00 UTC; the answer is whole seconds until the next one (always > 0).
int RemainSeconds(DateTime now)
{
    var days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
    return (int)Math.Ceiling((now.Date.AddDays(days == 0 ? 7 : days) - now).TotalSeconds);
}

var pages = new Dictionary<string, Func<JsonElement, object>>
{
    ["GetGameVersion.aspx"] = _ => new { version },
    ["GetAdProb.aspx"] = _ => new { probability = adProb },
    ["GetRemainTime.aspx"] = _ => new { RemainSeconds = RemainSeconds(DateTime.UtcNow) },
    ["Login.aspx"] = r =>
    {
        var name = r.GetProperty("DisplayName").GetString() ?? "";
        if (accounts.TryGetValue(Id(r), out var a)) a.DisplayName = name;
        else accounts[Id(r)] = new Account { DisplayName = name, Rating = 1000, Score = 0 };
        return new { Succeed = 1 };
    },
    // An account that never logged in answers -1, which UIPlayerInfo shows as an unknown score.
    ["GetRating.aspx"] = r => new { AccountID = Id(r), Rating = accounts.TryGetValue(Id(r), out var a) ? a.Rating : -1 },
    ["GetScore.aspx"] = r => new { AccountID = Id(r), Score = accounts.TryGetValue(Id(r), out var a) ? a.Score : -1 },
    ["SetResult.aspx"] = r =>
    {
        var a = Known(r);
        (a.Rating, a.Score) = (r.GetProperty("Rating").GetInt32(), r.GetProperty("Score").GetInt32());
        return new { a.Rating };
    },
    ["GetRanking.aspx"] = r =>
    {
        Id(r);
        return accounts.OrderByDescending(kv => kv.Value.Score).ThenBy(kv => kv.Key, StringComparer.Ordinal)
            .Select((kv, i) => new { Rank = i + 1, AccountID = kv.Key, kv.Value.DisplayName, kv.Value.Score }).ToArray();
    },
};

var builder = WebApplication.CreateBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
var app = builder.Build();

// Any path ending in the page name, so the base URL may carry a folder.
app.Map("{**path}", async (HttpContext ctx) =>
{
    if (!pages.TryGetValue(Path.GetFileName(ctx.Request.Path.Value ?? ""), out var page)) return Results.NotFound();
    var reqData = ctx.Request.HasFormContentType ? (await ctx.Request.ReadFormAsync())["ReqData"].ToString() : "";
    try
    {
        var req = reqData.Length > 0 ? JsonDocument.Parse(reqData).RootElement : default;
        lock (accounts) return Results.Content(JsonSerializer.Serialize(page(req)), "application/json");
    }
    catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException or FormatException)
    {
        return Results.Text("Error");
    }
});

await app.StartAsync();
Console.WriteLine($"GameServer listening on {app.Urls.First()}/");
await app.WaitForShutdownAsync();

class Account { public string DisplayName; public int Rating, Score; }
