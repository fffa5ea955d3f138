// Stands in for the game's server at http://server.example and https://server.example, which the
// game reaches through http_proxy and https_proxy.
// Run with: dotnet run --project stubs/Server -- --urls http://127.0.0.1:PORT
// Requests arrive with absolute-form request lines; Kestrel routes them by path alone.
using System.Buffers;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Connections;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning); // keep stdout to the prints

// https comes as "CONNECT server.example:443": the tunnel is answered on the same connection, which
// then serves TLS with a self-signed certificate for server.example. The certificate is kept in the
// temp folder, where the engine stand-in's WWW finds and trusts it. Other connections stay plain.
string pfx = Path.Combine(Path.GetTempPath(), "server.example.pfx");
if (!File.Exists(pfx))
{
    var certificateRequest = new CertificateRequest("CN=server.example", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
    var names = new SubjectAlternativeNameBuilder();
    names.AddDnsName("server.example");
    certificateRequest.CertificateExtensions.Add(names.Build());
    File.WriteAllBytes(pfx, certificateRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(10)).Export(X509ContentType.Pfx));
}
ConnectionDelegate plain = null;
builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureEndpointDefaults(listen =>
{
    listen.Use(next => async connection =>
    {
        var read = await connection.Transport.Input.ReadAsync();
        if (!Encoding.ASCII.GetString(read.Buffer.ToArray()).StartsWith("CONNECT "))
        {
            connection.Transport.Input.AdvanceTo(read.Buffer.Start);
            await plain(connection);
            return;
        }
        connection.Transport.Input.AdvanceTo(read.Buffer.End); // the client sends nothing more until answered
        await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
        await next(connection);
    });
    listen.UseHttps(X509CertificateLoader.LoadPkcs12FromFile(pfx, null));
    listen.Use(next => plain = next);
}));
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
    Console.WriteLine("initlib " + request.Scheme + " " + string.Join(" ", form.Select(f => f.Key + "=" + f.Value)));
    return Results.Text("{\"return\": true}", "application/json");
});

app.Run();
