// The start: a console host for the game. Options: --seed N (repeat a run), --deck FILE.
using System;
using System.Globalization;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Environment.TickCount & 0xFFFF;
        string deck = Path.Combine(AppContext.BaseDirectory, "deck.txt");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed")
            {
                seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
            }
            else if (args[i] == "--deck")
            {
                deck = args[i + 1];
            }
        }
        Console.WriteLine("seed " + seed + "; " + Host.Help);
        var host = new Host(deck, seed, Console.Out);
        host.Look();
        Console.Write("> ");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            host.Execute(line);
            Console.Write("> ");
        }
    }
}
