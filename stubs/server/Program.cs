// Stand-in for the game's web server: keeps the scores sent to it in memory, answers the daily and weekly best three
// as name@score| and the server message given by --message. The game reaches it through http_proxy.
var app = WebApplication.Create(args);
var message = app.Configuration["message"] ?? string.Empty;
var sent = new List<(string name, int score, DateTime at)>();

string Best(TimeSpan within) {
	lock (sent)
		return string.Concat(sent.Where(s => s.at > DateTime.UtcNow - within).OrderByDescending(s => s.score).Take(3).Select(s => $"{s.name}@{s.score}|"));
}

app.MapPost("/sendScore.php", (HttpRequest request) => {
	lock (sent) sent.Add((request.Form["username"].ToString(), int.Parse(request.Form["score"].ToString()), DateTime.UtcNow));
});
app.MapGet("/getTopDaily.php", () => Best(TimeSpan.FromDays(1)));
app.MapGet("/getTopWeekly.php", () => Best(TimeSpan.FromDays(7)));
app.MapGet("/{page}", (string page) => page.EndsWith("message.php") ? Results.Text(message) : Results.NotFound());
app.Run();
