// Stand-in for the outside servers (sign-in host, internal API, tunnel hub, logging service); not the real service.
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data path/to/data.json] [--tokenLifetimeSeconds N]
Stubs.Server.StubServer.Build(args).Run();
