// The host: does the engine's part for one scene. Usage: dotnet run --project example -- SCENE
// with commands on standard input (see Host.cs).
using System;

if (args.Length != 1 || !Scenes.names.Contains(args[0])) {
	Console.Error.WriteLine("usage: dotnet run --project example -- SCENE   (SCENE: " + string.Join(", ", Scenes.names) + ")");
	return 2;
}
return new Host(Console.Out).Run(args[0], Console.In);
