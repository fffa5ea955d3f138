// Stands in for the game's server at http://server.example, which the game reaches through
// http_proxy. Run with: dotnet run --project stubs/Server -- --urls http://127.0.0.1:PORT
// Requests arrive with absolute-form request lines; Kestrel routes them by path alone.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning); // keep stdout to the prints
var app = builder.Build();
string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
string imagesDir = Path.Combine(dataDir, "images");

// Banner list for BaseService.LoadBannerExit; the gameid and modeid form fields are not used.
app.MapPost("/manager/banner/list", () =>
    Results.Text(File.ReadAllText(Path.Combine(dataDir, "banners.json")), "application/json"));

// Only the file name part of the request is used, so no path can leave data/images.
app.MapGet("/images/{file}", (string file) =>
{
    string path = Path.Combine(imagesDir, Path.GetFileName(file));
    return File.Exists(path) ? Results.File(path, "image/png") : Results.NotFound();
});

// InitMilevanController's device registration: every form field is printed on one line.
app.MapPost("/manager/onesignal/initlib", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    Console.WriteLine("initlib " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
    return Results.Text("{\"return\": true}", "application/json");
});

app.Run();
