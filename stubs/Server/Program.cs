// Stand-in for the game's server and the SDK's backend (plain, in memory, 127.0.0.1 only).
// Usage: Server [--game-port N] [--sdk-port N] [--version X.Y.Z]
// The game's server answers plain HTTP on the game port; the SDK's backend answers HTTPS on the
// SDK port with a certificate made at start.
using System.Net;

int gamePort = 8080, sdkPort = 8443;
string version = "1.0.0";
for (int i = 0; i + 1 < args.Length; i += 2)
{
	switch (args[i])
	{
		case "--game-port": gamePort = int.Parse(args[i + 1]); break;
		case "--sdk-port": sdkPort = int.Parse(args[i + 1]); break;
		case "--version": version = args[i + 1]; break;
	}
}

var builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
builder.WebHost.ConfigureKestrel(k =>
{
	k.Listen(IPAddress.Loopback, gamePort);
	k.Listen(IPAddress.Loopback, sdkPort, o => o.UseHttps(SdkCertificate.Create()));
});
var app = builder.Build();
GameServer.Map(app.MapGroup("").RequireHost($"*:{gamePort}"), version, $"127.0.0.1:{gamePort}");
SdkBackend.Map(app.MapGroup("").RequireHost($"*:{sdkPort}"), $"127.0.0.1:{sdkPort}");
// The line is printed once both ports listen; then each answered request is logged.
app.Start();
Console.WriteLine($"server: game http://127.0.0.1:{gamePort} sdk https://127.0.0.1:{sdkPort}");
app.WaitForShutdown();
