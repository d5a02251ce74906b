// Plays the game through the start's scene and typed commands, as a player would.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play
{
    readonly StringWriter output = new StringWriter();
    readonly Host host;

    /// <summary>
    /// A game on a deck of the given lines, started with that many players unless start is false.
    /// </summary>
    public Play(string deck, int players = 2, bool start = true)
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, deck);
        host = new Host(path, 1, output);
        for (int i = 2; i < players; i++)
        {
            Do("press Up");
        }
        if (start)
        {
            Do("press Start");
        }
    }

    public string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            host.Execute(command);
        }
        return output.ToString();
    }

    public string Look()
    {
        return Do("look");
    }

    /// <summary>
    /// Picks up the drawn card, turns it a quarter clockwise that many times and drops it.
    /// </summary>
    public string Lay(int x, int y, int turns = 0)
    {
        return Do(new[] { "click 0 -20" }.Concat(Enumerable.Repeat("key r", turns)).Append($"click {x} {y}").ToArray());
    }

    /// <summary>
    /// Picks up the flag at spawn point 0 to 6 and drops it.
    /// </summary>
    public string Flag(int spawn, float x, float y)
    {
        return Do($"click {spawn - 10} -20", $"click {x} {y}");
    }

    public string Crest(int player)
    {
        return Look().Split('\n').First(line => line.StartsWith("Erb " + player + " ")).Trim();
    }

    public string Score(int player)
    {
        return Crest(player).Split('"')[1];
    }

    public FlagDragger FlagInHand(int player)
    {
        return GameObject.FindGameObjectWithTag("Grider").GetComponent<Grider>().flagDraggers
            .Select(flag => flag.GetComponent<FlagDragger>())
            .First(flag => flag.erbNummer == player && flag.transform.parent == null && !flag.isSet);
    }
}
