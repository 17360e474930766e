// SQL Server's stand-in, started by hand: dotnet run --project stubs/SqlServer -- [PORT]
using SqlServerStandIn;

int puerto = args.Length > 0 ? int.Parse(args[0]) : 14330;
using Servidor oServidor = Servidor.Iniciar(puerto);
Console.WriteLine($"SQL Server's stand-in listening on 127.0.0.1:{oServidor.Puerto}");
await Task.Delay(Timeout.Infinite);
