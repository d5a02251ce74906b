/*
 * Runs the turn loop and scoring of a tile-laying game. It holds the state that FlagDragger,
 * Grider and Trash read and change: laid cards, the card placed this turn, the current player
 * index i, the DraggersSet and Played flags and a held score. SwitchPlayer passes the turn, shows
 * the next player's seven flags and has the Drawer spawn a card. GenerateGrid creates or updates
 * the Tile at a position. EndGame adds points for open roads, cities and monasteries, then ranks
 * players on the winner screen.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.UIElements;

public class GameManage : MonoBehaviour
{
    //Promenne
    public List<GameObject> tiles;
    public List<GameObject> erbs;
    /// <summary>
    /// Scores of the active players, filled and sorted in EndGame.
    /// </summary>
    public List<int> winnerErbs;
    public List<Erb> erbsS;
    public List<GameObject> layedCards;
    [SerializeField] private GameObject mcamera;
    [SerializeField] private int width, height;
    [SerializeField] private GameObject tilePrefab;
    private Tile spotting;
    private Tile tile;
    private Vector3 mousePos;
    private Camera cam;
    public Collider2D box;
    private Drawer drawer;
    public Grider grider;
    public GameObject justPlaced;
    /// <summary>
    /// Monastery cards still to be scored; MonastriesOrganize takes completed ones out through
    /// Reduce.
    /// </summary>
    public List<GameObject> monastries;
    public Card monastryS;
    public GameObject menu;
    public GameObject winnerScreen;
    public GameObject otherMenu;
    /// <summary>
    /// 1-based positions in monastries, collected during the loop and removed afterwards by Reduce.
    /// </summary>
    public List<int> removeThis;
    public List<GameObject> winners;
    public List<GameObject> preWinners;
    public TextMeshProUGUI winnerText;
    private float waiting = 0.1f;

    public int players;
    public bool IsCarding;
    /// <summary>
    /// 1 once a flag has been set this turn; FlagDragger refuses new drags unless it is 0.
    /// </summary>
    public int DraggersSet;
    /// <summary>
    /// SwitchPlayer does nothing unless this is true; Trash sets it before switching.
    /// </summary>
    public bool Played;
    /// <summary>
    /// Points of a completed monastery that had no flag, kept until SetWaitScore pays them.
    /// </summary>
    public int waitScore;
    private bool moving;
    private bool IsOkM;
    /// <summary>
    /// Laid neighbours found around the monastery being checked, 0 to 8.
    /// </summary>
    private int monastryCount;
    /// <summary>
    /// Lets MonastriesOrganize score unfinished monasteries; EndGame clears it when done.
    /// </summary>
    public bool TheEnd;
    /// <summary>
    /// 1-based position of the monastery being checked, shared with Reduce.
    /// </summary>
    public int kvok;
    /// <summary>
    /// 0-based index of the current player; Start and EndGame also use it as a loop counter.
    /// </summary>
    public int i = 0;
    /// <summary>
    /// Counts every turn change, not full rounds; Trash hides itself once it exceeds 5.
    /// </summary>
    public int rounds;
    /// <summary>
    /// Limits SetWaitScore to one payout per turn; SwitchPlayer resets it.
    /// </summary>
    public bool scoredNow;


    
    //Pohyb kamery
    void Update()
    {
        // moving stops a new Move from starting while one is still waiting.
        if (!moving && (Input.GetKey("w") || Input.GetKey("s") || Input.GetKey("a") || Input.GetKey("d")))
        {
            StartCoroutine(Move());
        }
    }
    /// <summary>
    /// Each held key shifts the camera 0.5 and waits 0.1 s in turn, so holding w and d moves up,
    /// pauses, then right and pauses before the next step.
    /// </summary>
    IEnumerator Move()
    {
        moving = true;
        if (Input.GetKey("w"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x, cam.transform.position.y + .5f );
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

        if (Input.GetKey("s"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x, cam.transform.position.y - .5f);
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

        if (Input.GetKey("a"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x - .5f, cam.transform.position.y);
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

        if (Input.GetKey("d"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x + .5f, cam.transform.position.y);
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

    }

    public void EndGame() //Konec hry
    {
        
        cam.transform.position = new Vector2(0, 0);
        Debug.Log("HOTOVO");
        // Each card holding an unscored city flag gives that flag's player 1 point; monastery
        // cards are skipped because their flag also sits in asociatedDraggerC.
        foreach (GameObject layedCard in layedCards)
        {
            var card = layedCard.GetComponent<Card>();
            if (card.asociatedDraggerC != null && !card.isScoredC && !card.IsMonastry)
            {
                FlagDragger mdrag = card.asociatedDraggerC.GetComponent<FlagDragger>();
                mdrag.asociatedErb.score++;
                Debug.Log("mesta " + mdrag.asociatedErb.score);
            }
        }
        // Open roads likewise pay 1 point per card that holds the road flag.
        foreach (GameObject layedCard in layedCards)
        {
            var card = layedCard.GetComponent<Card>();
            if (card.asociatedDragger != null && !card.isScored)
            {
                FlagDragger mdrag = card.asociatedDragger.GetComponent<FlagDragger>();
                mdrag.asociatedErb.score++;
                Debug.Log("cesty " + mdrag.asociatedErb.score);
            } 
        }
        MonastriesOrganize();



        // Uses the field i, so afterwards the current-player index equals players.
        for (i = 0; i < players; i++) //bodduje bod ve svem indexu
        {
            int score = erbs[i].GetComponent<Erb>().score;
            winnerErbs.Add(score);
        }
        winnerErbs.Sort();
        winnerErbs.Reverse(); //udela pole bodu od noho do nejmensjiho
        // Scores are walked from highest down and each matching active erb is added once, so ties
        // appear in seat order. Example: scores 3, 7, 3 sort to 7, 3, 3 and give erbs 1, 0, 2.
        foreach (int ScoreL in winnerErbs) //najde erba simu nejvice bodu a da jej na prvni misto, US
        {
            foreach (GameObject erbg in erbs)
            {
                if (erbg.GetComponent<Erb>().score == ScoreL && erbs.IndexOf(erbg) < players)
                {
                    if (!winners.Contains(erbg))
                    {
                        winners.Add(erbg);
                    }
                }
            }
        }
        winnerScreen.SetActive(true);
        otherMenu.SetActive(false);
        int b = 0; 
        foreach (GameObject winner in winners)
        {
            // preWinners supplies one screen position per ranked erb, in rank order.
            GameObject spawnedErb = Instantiate(winner, preWinners[b].transform.position, Quaternion.identity);
            
            spawnedErb.transform.SetParent(winnerScreen.transform);
            
            spawnedErb.transform.localScale = new Vector2(2.3f, 2.1f);
            b++;
        }
        // winners[0] has the highest score; on a tie it is the lowest seat.
        string name = winners[0].GetComponent<Erb>().number;
        winnerText.text = "The winner is player " + name;
        TheEnd = false;
    }
    public void MonastriesOrganize()
    {
        // Changing the list inside this foreach would break the enumeration, so completed
        // monasteries are only noted in removeThis and removed afterwards by Reduce.
        foreach (GameObject mon in monastries)
        {
            monastryS = mon.GetComponent<Card>();
            kvok++; 
            monastryCount = 0;
            IsOkM = true; 
            // The four calls reach all eight neighbours: each checks one side, then the corner
            // clockwise from it; for a monastery at (0, 0) the s call checks (0, 1) and (1, 1).
            FindMonastryCard(monastryS, monastryS.transform.position.x, monastryS.transform.position.y + 1, "s");
            FindMonastryCard(monastryS, monastryS.transform.position.x +1, monastryS.transform.position.y, "v");
            FindMonastryCard(monastryS, monastryS.transform.position.x, monastryS.transform.position.y - 1, "j");
            FindMonastryCard(monastryS, monastryS.transform.position.x - 1, monastryS.transform.position.y, "z");
            // An unfinished monastery at game end pays its flag one point per neighbour plus one
            // for itself.
            if(monastryS.asociatedDraggerC != null && TheEnd && monastryCount < 8)
            {
                Debug.Log("huste");
                Debug.Log(monastryCount);
                FlagDragger mdrag = monastryS.asociatedDraggerC.GetComponent<FlagDragger>();
                mdrag.asociatedErb.score += monastryCount + 1;
                Debug.Log(mdrag.asociatedErb.score);
            }
            // Fully surrounded, 8 neighbours give 9 points. With a flag they go to its player and
            // the flag returns; without one they are held in waitScore and the card is marked
            // SetMonastry for a flag placed later.
            if (monastryCount == 8)
            {
                Debug.Log("No to me");
                Debug.Log(monastryS.asociatedDraggerC);
                if (monastryS.asociatedDraggerC != null)
                {
                    
                    Debug.Log(monastryCount);
                    FlagDragger mdrag = monastryS.asociatedDraggerC.GetComponent<FlagDragger>();
                    mdrag.asociatedErb.score += monastryCount + 1;
                    Debug.Log(mdrag.asociatedErb.score);
                    mdrag.GetBack();
                    monastryS.SetMonastry = true;
                    monastryCount = 0;
                    removeThis.Add(kvok);
                }
                else
                {
                    Debug.Log("yatim nic");
                    monastryS.SetMonastry = true;
                    removeThis.Add(kvok);
                    WaitScore(monastryCount+1);
                    monastryCount = 0;
                }
                
            }
        }
        Reduce();
    }
   //Při každém skončení hry pojistka, aby hráč nezískal bod za stejný monastýř 2x 
    public void Reduce()
    {
        // Walks from the highest position down so each RemoveAt leaves lower positions in place;
        // positions are 1-based, hence i - 1. Example: removeThis {1, 3} removes index 2, then
        // index 0.
        for (int i = kvok; i >= 0; i--)
        {
            if (removeThis.Contains(i))
            {
                Debug.Log("sak jo");
                monastries.RemoveAt(i - 1);
            }
        }
        removeThis.Clear();
        kvok = 0;
    }

    /// <summary>
    /// Counts a laid card at exactly (x, y); a named side then steps once to the corner with side
    /// "", which ends the recursion.
    /// </summary>
    private void FindMonastryCard(Card monastryCard, float x, float y, string side) //najde jestli je okolo něco
    {
        foreach (GameObject layedCard in layedCards)
        {
            if (layedCard.transform.position.x == x && layedCard.transform.position.y == y)
            {
                IsOkM = true;
                monastryCount ++;
                
            }
        }

            if (side == "s")
            {
                FindMonastryCard(monastryCard, x + 1f, y, "");
            }
            else if (side == "v")
            {
                FindMonastryCard(monastryCard, x, y - 1, "");
            }
            else if (side == "j")
            {
                FindMonastryCard(monastryCard, x - 1, y, "");
            }
            else if (side == "z")
            {
                FindMonastryCard(monastryCard, x, y + 1, "");
            } 
        
        
        
    }
        

    


    //Tvoří seznam hracích ploch, pouze při začátku mapy.
    void Start()
    {
        menu.SetActive(true);
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        drawer = GameObject.FindGameObjectWithTag("Spawner").GetComponent<Drawer>();
        grider = GameObject.FindGameObjectWithTag("Grider").GetComponent<Grider>();
        foreach (GameObject erb in erbs)
        {
            // Only the first players erbs are shown and collected.
            if (i < players)
            {
                erb.SetActive(true);
                erbsS.Add(erb.GetComponent<Erb>());
                i++;
            }
        }
        i = 0; //nemenit na dvojku
        // Lowering by 0.5 marks the current player; SwitchPlayer lifts it back and lowers the next
        // one.
        erbs[i].transform.position = new Vector2(erbs[i].transform.position.x,erbs[i].transform.position.y - 0.5f);

        GameObject spawnedTile = Instantiate(tilePrefab, new Vector2(0, 0), Quaternion.identity);
        tiles.Add(spawnedTile);
        



    }

    //Přeskakování mezi hráči, ostatní hráči nemají žádnou vlajku a jsou tak neaktivní.
    public void SwitchPlayer()
    {
        if (Played)
        {
            rounds++;
            scoredNow = false;
            grider.waitMonstary = null;
            // After the last player the index wraps to 0; both branches otherwise run the same
            // steps.
            if (i + 1 >= players)
            {
                
                
                erbs[i].transform.position = new Vector2(erbs[i].transform.position.x, erbs[i].transform.position.y + 0.5f);
                // Unset flags of the leaving player are hidden; flags already on the board stay
                // visible.
                foreach (GameObject flag in grider.flagDraggers)
                {
                    if (!flag.GetComponent<FlagDragger>().isSet)
                    {
                        flag.SetActive(false);
                    }
                }
                i = 0;
                int j = 0;
                erbs[i].transform.position = new Vector2(erbs[i].transform.position.x, erbs[i].transform.position.y - 0.5f);
                foreach (GameObject flag in grider.flagDraggers)
                {
                    // Shows the flags at list positions i*7 to i*7+6, e.g. 14 to 20 for i = 2.
                    if (j >= (i*7) && (j+1) <= ((i+1)*7))
                    {
                        flag.SetActive(true);
                    }
                    j++;
                }

                // Clearing DraggersSet, justPlaced and Played before the Drawer spawns a card
                // opens the new player's turn.
                DraggersSet = 0;
                justPlaced = null;
                Played = false;
                drawer.SpawnCard();
            }
            else
            {
                if (i + 1 < players)
                {
                    erbs[i].transform.position = new Vector2(erbs[i].transform.position.x, erbs[i].transform.position.y + 0.5f);
                    foreach (GameObject flag in grider.flagDraggers)
                    {
                        if (!flag.GetComponent<FlagDragger>().isSet)
                        {
                            flag.SetActive(false);
                        }
                    }
                    i++;
                    int j = 0;
                    erbs[i].transform.position = new Vector2(erbs[i].transform.position.x, erbs[i].transform.position.y - 0.5f);
                    foreach (GameObject flag in grider.flagDraggers)
                    {
                        if (j >= (i * 7) && (j + 1) <= ((i + 1) * 7))
                        {
                            flag.SetActive(true);
                        }
                        j++;
                    }

                    DraggersSet = 0;
                    justPlaced = null;
                    Played = false;
                    drawer.SpawnCard();
                }
            }
           
        }
    }
    //Přištěko čekající není setované a čeká až se odhodí karta a vlezou se body.
    public void WaitScore(int score)
    {
        waitScore = score;
    }
    //Připsání původnímu čekajícímu hráči body po odhození karty
    public void SetWaitScore(FlagDragger draggerC)
    {
        // Adds the held waitScore to the flag's player, returns the flag and clears the held
        // score; a second call in the same turn does nothing.
        if (!scoredNow)
        {
            Debug.Log("lool");
            Debug.Log(waitScore);
            Debug.Log(draggerC.asociatedErb.score);
            draggerC.asociatedErb.score += waitScore;
            draggerC.transform.parent = grider.spawnPoints[draggerC.x].transform;
            Debug.Log(draggerC.asociatedErb.score);
            draggerC.GetBack();
            waitScore = 0;
            scoredNow = true;
        }
    }
    



    //Generování dalších políček při vypadnutí karty
    public void GenerateGrid(float x, float y, string side, string value)
    {
        foreach (GameObject tileG in tiles)
        { 
            // Exact float comparison; an existing tile at these coordinates is updated instead of
            // duplicated.
            if (tileG.transform.position.x == x && tileG.transform.position.y == y) //zabranuje duplikatu 
            {
                var tile = tileG.GetComponent<Tile>();
                SetOtherTiles(x, y, tile, side, value); //nastavuje ostatní hodnoty widget podle strany dané vypuštěné karty
                
                return;
            }

       
        }

            GameObject spawnedTile = Instantiate(tilePrefab, new Vector2(x, y), Quaternion.identity);
            tiles.Add(spawnedTile);
            var tile1 = spawnedTile.GetComponent<Tile>();
            SetOtherTiles(x, y, tile1, side, value);
        
    }

    //Nastavení ostatních hodnnot widgetu
    public void SetOtherTiles(float x, float y, Tile tile, string sideToSet, string value)
    {
        // Side codes s, v, j, z match the card sides; any other code leaves the tile unchanged.
        if (sideToSet == "s")
        {
            tile.s = value;
        } else if(sideToSet == "v")
        {
            tile.v = value;
        } else if (sideToSet == "j")
        {
            tile.j = value;
        } else if (sideToSet == "z")
        {
            tile.z = value;
        }
    }
}
