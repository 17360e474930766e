// SQL Server's stand-in, started by hand with the example's data (data.sql):
// dotnet run --project stubs/SqlServer -- [PORT]
using SqlServerStandIn;

int puerto = args.Length > 0 ? int.Parse(args[0]) : 14330;
using Servidor oServidor = Servidor.Iniciar(puerto, Path.Combine(AppContext.BaseDirectory, "data.sql"));
Console.WriteLine($"SQL Server's stand-in listening on 127.0.0.1:{oServidor.Puerto}");
await Task.Delay(Timeout.Infinite);
