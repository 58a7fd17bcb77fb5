// Stands in for the game's web server and the "more apps" icon server as a console program:
//   dotnet run --project stubs/Server [port]      (127.0.0.1, port 8080 when none)
// Point the game's requests at it with http_proxy=http://127.0.0.1:PORT.
using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;
using Server;

WebApplication app = EggServer.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
Console.WriteLine("listening on " + string.Join(" ", app.Urls));
app.WaitForShutdown();
