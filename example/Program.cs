using System;
using System.Collections.Generic;
using System.IO;
using GameHost;

// The game's player: starts the boot scene, then reads commands, one a line, from the file given
// as argument or from standard input (see Host).
var host = new Host();
host.Start();
using var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
host.Run(Lines(input));

static IEnumerable<string> Lines(TextReader reader)
{
    while (reader.ReadLine() is { } line)
        yield return line;
}
