// The start: builds in code the scene that the scripts in src/ expect, as the engine's editor
// would, and runs a player's typed commands against it, frame by frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    const int FramesAfterCommand = 3;
    readonly Dictionary<string, (GameObject shown, Action press)> buttons = new Dictionary<string, (GameObject, Action)>();
    readonly TextWriter output;
    Camera camera;

    public Host(string deckPath, int seed, TextWriter output)
    {
        this.output = output;
        Engine.Reset(output);
        UnityEngine.Random.InitState(seed);
        Build(File.ReadAllLines(deckPath));
        Engine.Step();
    }

    public static readonly string Help = "commands: click X Y (at a board point) | key K (r turns the card in hand, w a s d pan)"
        + " | press NAME (an on-screen button) | look | help | quit";

    public void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string rest = line.Trim().Substring(command.Length).Trim();
        if (command == "click" && words.Length == 3
            && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
        {
            // The pointer moves over a frame, so that what follows it arrives, then goes down.
            Input.mousePosition = new Vector3(x - camera.transform.position.x, y - camera.transform.position.y, 0);
            Engine.Step();
            Engine.Click();
            Frames();
        }
        else if (command == "key" && words.Length == 2)
        {
            Input.Press(words[1]);
            Frames();
        }
        else if (command == "press" && buttons.TryGetValue(rest, out var button))
        {
            if (button.shown.activeInHierarchy)
            {
                Engine.Run(button.press);
                Frames();
            }
            else
            {
                output.WriteLine(rest + " is not shown");
            }
        }
        else if (command == "press")
        {
            output.WriteLine("no button " + rest + "; buttons: " + string.Join(", ", buttons.Keys));
        }
        else if (command == "look")
        {
            Look();
        }
        else if (command != "")
        {
            output.WriteLine(Help);
        }
    }

    void Frames()
    {
        for (int i = 0; i <= FramesAfterCommand; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// Each shown object with its position and what it shows.
    /// </summary>
    public void Look()
    {
        foreach (GameObject shown in Engine.objects.Where(o => o.activeInHierarchy && (o.components.Count > 0 || buttons.ContainsKey(o.name))))
        {
            string line = shown.name + " " + shown.transform.position + (buttons.ContainsKey(shown.name) ? " button" : "");
            if (shown.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text)
            {
                line += " text \"" + text.text + "\"";
            }
            if (shown.GetComponent<Image>() is Image image)
            {
                line += " sprite " + image.sprite;
            }
            if (shown.GetComponent<SpriteRenderer>() is SpriteRenderer sprite)
            {
                line += " colour " + sprite.color;
            }
            if (shown.GetComponent<Card>() is Card card)
            {
                line += " sides " + string.Join(" ", card.s, card.v, card.j, card.z);
            }
            if (shown.GetComponent<Tile>() is Tile tile)
            {
                line += " fits " + string.Join(" ", new[] { tile.s, tile.v, tile.j, tile.z }.Select(side => side == "" ? "-" : side));
            }
            output.WriteLine(line);
        }
    }

    GameObject Make(string name, GameObject parent, float x, float y)
    {
        var made = new GameObject(name);
        made.transform.position = new Vector2(x, y);
        made.transform.parent = parent?.transform;
        return made;
    }

    GameObject Pressable(GameObject shown, Action press)
    {
        buttons[shown.name] = (shown, press);
        return shown;
    }

    TextMeshProUGUI MakeText(GameObject shown, string text)
    {
        TextMeshProUGUI made = shown.AddComponent<TextMeshProUGUI>();
        made.text = text;
        return made;
    }

    void Build(string[] deck)
    {
        GameObject cameraObject = Make("Main Camera", null, 0, 0);
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        camera = cameraObject.AddComponent<Camera>();

        // Templates lie under an inactive holder, as prefabs stay out of play: only clones run.
        GameObject templates = Make("Templates", null, 0, 0);
        templates.SetActive(false);
        GameObject tileTemplate = Make("Tile", templates, 0, 0);
        tileTemplate.AddComponent<Tile>();
        tileTemplate.AddComponent<SpriteRenderer>();
        tileTemplate.AddComponent<Collider2D>();

        GameObject gameManager = Make("Game Manager", null, 0, 0);
        gameManager.tag = "Game Manager";
        gameManager.SetActive(false);
        GameManage gameManage = gameManager.AddComponent<GameManage>();
        gameManage.players = 2;
        typeof(GameManage).GetField("tilePrefab", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gameManage, tileTemplate);

        GameObject panel = Make("Panel", gameManager, 0, -24);
        gameManage.menu = panel;
        gameManage.otherMenu = panel;
        Button endTurn = Make("End turn", panel, -4, -24).AddComponent<Button>();
        Pressable(endTurn.gameObject, endTurn.SetAlarm);
        DecisionButton decision = panel.AddComponent<DecisionButton>();
        GameObject road = Pressable(Make("Road", panel, -2, -24), decision.Road);
        GameObject city = Pressable(Make("City", panel, 0, -24), decision.City);
        road.SetActive(false);
        city.SetActive(false);
        Pressable(Make("End", panel, 2, -24), decision.End);
        GameObject bin = Make("Bin", panel, 5, -20);
        Trash trash = bin.AddComponent<Trash>();
        Pressable(bin, trash.TrashOut);
        trash.opened = new Sprite { name = "bin-opened" };
        trash.closed = new Sprite { name = "bin-closed" };
        bin.AddComponent<Image>().sprite = trash.closed;
        bin.AddComponent<Collider2D>();

        GameObject griderObject = Make("Grider", gameManager, 0, -20);
        griderObject.tag = "Grider";
        Grider grider = griderObject.AddComponent<Grider>();
        grider.roadButton = road;
        grider.cityButton = city;
        for (int point = 0; point < 7; point++)
        {
            grider.spawnPoints.Add(Make("Flag spawn " + (point + 1), griderObject, point - 10, -20));
        }

        GameObject spawner = Make("Spawner", gameManager, 0, -20);
        spawner.tag = "Spawner";
        Drawer drawer = spawner.AddComponent<Drawer>();
        drawer.textM = MakeText(spawner, "");

        GameObject winnerScreen = Make("Winner screen", gameManager, 0, 3);
        winnerScreen.SetActive(false);
        gameManage.winnerScreen = winnerScreen;
        gameManage.winnerText = MakeText(Make("Winner text", winnerScreen, 0, 4), "");

        for (int player = 1; player <= 5; player++)
        {
            GameObject flag = Make("Flag " + player, templates, 0, 0);
            flag.AddComponent<FlagDragger>().erbNummer = player;
            flag.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
            grider.flagDraggersPrefab.Add(flag);

            GameObject crest = Make("Erb " + player, gameManager, player * 2 - 6, -22);
            crest.tag = "Erb " + player;
            crest.SetActive(false);
            Erb erb = crest.AddComponent<Erb>();
            erb.number = player.ToString();
            erb.textM = MakeText(crest, "0");
            gameManage.erbs.Add(crest);
            gameManage.preWinners.Add(Make("Place " + player, winnerScreen, player * 2 - 6, 2));
        }

        foreach (string line in deck.Select(l => l.Trim()).Where(l => l != "" && !l.StartsWith("#")))
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            GameObject cardObject = Make(words[0], templates, 0, 0);
            Card card = cardObject.AddComponent<Card>();
            card.s = words[1];
            card.v = words[2];
            card.j = words[3];
            card.z = words[4];
            card.HowMany = int.Parse(words[5], CultureInfo.InvariantCulture);
            card.IsRoadEnding = words.Contains("ending");
            card.IsDouble = words.Contains("double");
            card.IsMonastry = words.Contains("monastery");
            cardObject.AddComponent<Collider2D>();
            drawer.cards.Add(cardObject);
        }

        GameObject menuObject = Make("Menu", null, 0, 0);
        Menu menu = menuObject.AddComponent<Menu>();
        menu.gmg = gameManager;
        menu.cam = camera;
        menu.start = Pressable(Make("Start", menuObject, 0, -2), menu.Starting);
        Pressable(Make("Up", menuObject, 1, 0), menu.Up);
        Pressable(Make("Down", menuObject, -1, 0), menu.Down);
        menu.textM = MakeText(Make("Players", menuObject, 0, 0), "2");
        menu.letterClosed = Pressable(Make("Letter", menuObject, 0, 2), menu.OpenLetter);
        menu.letterClosed.AddComponent<Image>().sprite = new Sprite { name = "letter-closed" };
        menu.letterOpen = Make("Rules letter", menuObject, 0, 2);
        menu.letterOpen.AddComponent<Image>().sprite = new Sprite { name = "letter-open" };
        menu.letterOpen.SetActive(false);
        menu.closeLetter = Pressable(Make("Close letter", menuObject, 0, 3), menu.CloseLetter);
        menu.open = MakeText(menu.closeLetter, "Open");
        menu.closeLetter.SetActive(false);
    }
}
