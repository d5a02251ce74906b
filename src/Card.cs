/*
 * A card follows the mouse after a first click and is laid on a second click while it touches a
 * trigger. When laid, it snaps to whole-number coordinates, claims a free tile whose sides match
 * its own, writes its sides to that tile and asks GameManage to grid the four neighbour cells. It
 * then walks through connected laid cards by their "R" sides and their "C" sides to total points.
 * Both walks run on the newly laid card but read and write fields of the cards they reach, such as
 * markers, scored flags, entry sides and the wait lists. The "C" walk overwrites side strings with
 * "ok", and Backup later restores them from the wait copies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Card : MonoBehaviour
{
    private Vector3 mousePos;
    Camera cam;

    GameObject spawner;

    /// <summary>
    /// Set by the 2D trigger callbacks. A second click lays the card only while this is true.
    /// </summary>
    bool IsHere;
    Vector2 setPos;
    GameManage gmg;
    Drawer drawer;
    /// <summary>
    /// The tile claimed by FindTile. CheckTile sets it back to null when the sides do not match.
    /// </summary>
    Tile asociatedTile;
    /// <summary>
    /// The marker shared along connected "R" cards. The walk copies it from a neighbour that has
    /// one, or to a neighbour that has none.
    /// </summary>
    public GameObject asociatedDragger;
    public GameObject asociatedDraggerC;
    /// <summary>
    /// Markers from other owners met on the same road or group. Each of them is paid the same score
    /// as the main marker.
    /// </summary>
    public List<GameObject> otherAsociatedDraggers;
    public List<GameObject> otherAsociatedDraggersC;
    /// <summary>
    /// Cards reached by the "C" walk (waitList) and by the road walk (waitListR). Their scored
    /// flags are set when their group scores.
    /// </summary>
    public List<GameObject> waitList;
    public List<GameObject> waitListR;

    /// <summary>
    /// The side values. s faces the card at y + 1, v the one at x + 1, j the one at y - 1 and z the
    /// one at x - 1, as the neighbour searches and GenerateGrid calls show.
    /// </summary>
    public string s;
    public string v;
    public string j;
    public string z;

    /// <summary>
    /// Copies of the sides that Backup uses to undo the "ok" marks written by the "C" walk. Update
    /// keeps them in step with rotation.
    /// </summary>
    public string waitS;
    public string waitV;
    public string waitJ;
    public string waitZ;

    /// <summary>
    /// The card just laid. The road walk returns here to search the other direction and treats
    /// reaching this position again as a closed loop.
    /// </summary>
    Card startingTile;

    /// <summary>
    /// Counts road-walk steps. A value of 1 marks the first step, which is where startingSide is
    /// recorded.
    /// </summary>
    int opakovani = 0;

    public bool Layed;

    /// <summary>
    /// A card where a road stops. Meeting two such cards closes a road that is not a loop.
    /// </summary>
    public bool IsRoadEnding;

    /// <summary>
    /// The side a walk entered this card by. FindScoringRoad and FindScoringCity skip this side so
    /// they do not step back.
    /// </summary>
    string lastSide;
    string lastSideC;

    /// <summary>
    /// The side the first road step left the starting card by. The second pass excludes it so it
    /// goes the other way. It is empty when the starting card is itself an ending.
    /// </summary>
    string startingSide;

    /// <summary>
    /// Counts road endings met. The first ending restarts the walk from startingTile, and a later
    /// ending closes the road.
    /// </summary>
    int nicovani = 0;

    /// <summary>
    /// Set once the road (isScored) or "C" group (isScoredC) that includes this card has scored.
    /// Walks stop at cards where it is set.
    /// </summary>
    public bool isScored;
    public bool isScoredC;

    /// <summary>
    /// scoreToAdd gains one per road step. scoreToAddC counts the cards that Backup restores and is
    /// then doubled.
    /// </summary>
    int scoreToAdd;
    int scoreToAddC;

    /// <summary>
    /// Blocks further walking once a road or group has been closed or scored.
    /// </summary>
    public bool GetBack;

    /// <summary>
    /// pocetKaret counts the cards reached by the "C" walk, including this one. pocetDobrychKaret
    /// counts cards whose four sides all resolved to "ok", and the group is complete when it
    /// reaches pocetKaret.
    /// </summary>
    public int pocetKaret;
    private int pocetDobrychKaret;

    public bool IsDouble;

    /// <summary>
    /// The result of the last PreFindNextCity call: true when a laid card was found at the
    /// requested position.
    /// </summary>
    public bool isOke;
    public bool Okacko;

    /// <summary>
    /// The number of copies of this card that Drawer adds to the deck.
    /// </summary>
    public int HowMany;
    public bool IsMonastry;

    /// <summary>
    /// When true, the laid card skips both scoring walks.
    /// </summary>
    public bool SetMonastry;

    /// <summary>
    /// Set when the first pass ran past an open edge without meeting an ending. An ending met on
    /// the return pass then does not score.
    /// </summary>
    public bool NotScorable;

    void Start()
    {
        spawner = GameObject.FindGameObjectWithTag("Spawner");
        drawer = spawner.GetComponent<Drawer>();

        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        waitS = s;
        waitV = v;
        waitJ = j;
        waitZ = z;

        gmg.IsCarding = true;
    }

    /// <summary>
    /// 1 means the card waits to be picked up, and 2 means Follow moves it with the mouse. After
    /// TheWholeThing it stays 1 only if the card was laid.
    /// </summary>
    int clickState = 1;

    /// <summary>
    /// Clicks are ignored once the card is laid. If the second click happens while the card touches
    /// no trigger, the card returns to the spawner and setting clickState to 1 ends the Follow
    /// loop.
    /// </summary>
    public void OnMouseDown()
    {
        if (!Layed)
        {
            if (clickState == 1)
            {
                gmg.IsCarding = true;
                clickState = 2;
                IsHere = false;
                StartCoroutine(Follow());
            }
            else
            {
                if (IsHere)
                {
                    TheWholeThing();

                    gmg.IsCarding = false;
                }
                else
                {
                    clickState = 1;
                    transform.position = spawner.transform.position;
                }
            }
        }
    }

    void TheWholeThing()
    {
        // Rounds each axis to the nearest whole number, for example (2.6, -0.4) becomes (3, 0), so
        // the card's position can equal a tile's position exactly.
        setPos = new Vector2(Mathf.RoundToInt(transform.position.x),
                Mathf.RoundToInt(transform.position.y));

        clickState = 1;
        transform.position = setPos;

        // FindTile and CheckTile set clickState back to 2 on failure, so the placement below runs
        // only when both succeed.
        FindTile();

        if (asociatedTile != null)
        {
            CheckTile(asociatedTile);
        }

        if (clickState == 1)
        {
            // Removing the first item Count times empties both lists, so only cards from this
            // placement's walks are collected.
            int count = waitList.Count;

            for (int i = 0; i < count; i++)
            {
                waitList.RemoveAt(0);
            }

            count = waitListR.Count;
            for (int i = 0; i < count; i++)
            {
                waitListR.RemoveAt(0);
            }

            SetTile(asociatedTile);

            // Each neighbour cell gets the side name that faces back and this card's matching side
            // value. For example, the cell at y + 1 gets "j" together with this card's s.
            gmg.GenerateGrid(transform.position.x, transform.position.y + 1, "j", s);
            gmg.GenerateGrid(transform.position.x, transform.position.y - 1, "s", j);
            gmg.GenerateGrid(transform.position.x + 1, transform.position.y, "z", v);
            gmg.GenerateGrid(transform.position.x - 1, transform.position.y, "v", z);

            Layed = true;
            gmg.justPlaced = gameObject;
            gmg.Played = true;
            gmg.layedCards.Add(gameObject);
            transform.parent = null;
            startingTile = this;
            if (IsMonastry)
                gmg.monastries.Add(gameObject);
            gmg.MonastriesOrganize();

            if (SetMonastry == false)
            {
                if (s == "R" | v == "R" | j == "R" | z == "R")
                {
                    // The road walk starts only if at least one side equals "R". GetBack is
                    // cleared afterwards so the "C" walk below is not blocked.
                    FindFirstScoringRoad(transform.position.x, transform.position.y, "", s, v, j, z);

                    GetBack = false;
                    RoadScore();
                }


                if (s == "C" | v == "C" | j == "C" | z == "C")
                {
                    // This card is counted and listed before the walk, so the completion check
                    // includes it. Its own side fields are passed by ref, so they hold "ok" until
                    // Backup restores them.
                    pocetKaret++;
                    waitList.Add(gameObject);
                    FindScoringCity(transform.position.x, transform.position.y, "", ref s, ref v, ref j, ref z, ref Okacko);
                    Backup();

                    pocetKaret = 0;
                    GetBack = false;
                    isOke = false;
                }
            }
            else
            {
                return;
            }
        }

        else
        {
            return;
        }

        IsHere = false;
    }

    /// <summary>
    /// Only a free tile at exactly the card's position is claimed. If none matches, clickState
    /// returns to 2 and the card keeps following.
    /// </summary>
    void FindTile()
    {
        foreach (GameObject gObj in gmg.tiles)
        {
            Tile tile = gObj.GetComponent<Tile>();
            // The comparison is exact. The card's coordinates are whole numbers at this point
            // because TheWholeThing rounded them.
            if (gObj.transform.position.x == transform.position.x
                && gObj.transform.position.y == transform.position.y && tile.SpotOcupied == false)
            {
                asociatedTile = tile;
                // The spot is taken immediately. CheckTile frees it again if the sides do not
                // match.
                asociatedTile.SpotOcupied = true;
                return;
            }
        }
        clickState = 2;
        // Calling the coroutine method directly, without StartCoroutine, does not run its body.
        // The running Follow loop picks up clickState == 2.
        Follow();
    }

    /// <summary>
    /// Recursive "C" walk, always run on the laid card, with the fields of the card being visited
    /// passed by ref. For each side except the entry side, a "C" side that has a laid neighbour
    /// becomes "ok" and that neighbour is visited next. A "C" side with no neighbour stays "C", so
    /// the card cannot count as complete. Every other side, and the entry side, becomes "ok". When
    /// a card ends with all four sides "ok" it counts as good, and once the good count reaches
    /// pocetKaret the group is marked closed and the walk stops.
    /// </summary>
    public void FindScoringCity(float x, float y, string side, ref string fakeS, ref string fakeV, ref string fakeJ, ref string fakeZ, ref bool Oka)
    {
        if (isScoredC == false && !GetBack)
        {
            lastSideC = side;
            Oka = false;
            bool b = false;
            bool c = false;
            bool d = false;
            bool e = false;
            if (lastSideC != "s")
            {
                if (fakeS == "C")
                {
                    PreFindNextCity(x, y + 1);
                    if (isOke)
                    {
                        fakeS = "ok";
                        b = true;
                    }
                }
                else
                {
                    fakeS = "ok";
                }
            }
            else
            {
                fakeS = "ok";
            }

            if (lastSideC != "v")
            {
                if (fakeV == "C")
                {
                    PreFindNextCity(x + 1, y);
                    if (isOke)
                    {
                        fakeV = "ok";
                        c = true;
                    }
                }
                else
                {
                    fakeV = "ok";
                }
            }
            else
            {
                fakeV = "ok";
            }
            if (lastSideC != "j")
            {
                if (fakeJ == "C")
                {
                    PreFindNextCity(x, y - 1);
                    if (isOke)
                    {
                        fakeJ = "ok";
                        d = true;
                    }
                }
                else
                {
                    fakeJ = "ok";
                }
            }
            else
            {
                fakeJ = "ok";
            }
            if (lastSideC != "z")
            {
                if (fakeZ == "C")
                {
                    PreFindNextCity(x - 1, y);
                    if (isOke)
                    {
                        fakeZ = "ok";
                        e = true;
                    }
                }
                else
                {
                    fakeZ = "ok";
                }
            }
            else
            {
                fakeZ = "ok";
            }
            if (fakeS == "ok" && fakeV == "ok" && fakeJ == "ok" && fakeZ == "ok")
            {
                Oka = true;
                pocetDobrychKaret++;

                // Example: the laid card has one "C" side touching one neighbour. pocetKaret
                // becomes 2 and the laid card counts as good (1 of 2). The neighbour, entered by
                // its matching side, has no other "C" side, so it becomes the second good card and
                // the group closes.
                if (pocetDobrychKaret >= pocetKaret)
                {
                    Debug.Log("SLAY");
                    GetBack = true;
                    isScoredC = true;
                    return;
                }
            }

            if (fakeS == "ok" && b == true)
            {
                FindNextCity("s", "j", x, y + 1);
            }
            if (fakeV == "ok" && c == true)
            {
                FindNextCity("v", "z", x + 1, y);
            }
            if (fakeJ == "ok" && d == true)
            {
                FindNextCity("j", "s", x, y - 1);
            }
            if (fakeZ == "ok" && e == true)
            {
                FindNextCity("z", "v", x - 1, y);
            }
        }
    }

    /// <summary>
    /// Shares a marker between touching cards. A marker of the same owner is sent back, and a
    /// different owner's marker joins, once, the list of markers that are also paid.
    /// </summary>
    public void PreFindNextCity(float x, float y)
    {
        isOke = false;
        foreach (GameObject obj in gmg.layedCards)
        {
            if (obj.transform.position.x == x && obj.transform.position.y == y)
            {
                Card nextCard = obj.GetComponent<Card>();
                if (asociatedDraggerC == null)
                {
                    asociatedDraggerC = nextCard.asociatedDraggerC;
                }
                if (nextCard.asociatedDraggerC == null)
                {
                    nextCard.asociatedDraggerC = asociatedDraggerC;
                }
                if (nextCard.asociatedDraggerC != null && nextCard.asociatedDraggerC != asociatedDraggerC)
                {
                    FlagDragger draggerA = asociatedDraggerC.GetComponent<FlagDragger>();
                    FlagDragger draggerB = nextCard.asociatedDraggerC.GetComponent<FlagDragger>();
                    // Checks whether this other marker is already listed, so an owner's marker is
                    // added only once.
                    bool b = otherAsociatedDraggersC.Contains(nextCard.asociatedDraggerC);
                    if (draggerA.asociatedErb == draggerB.asociatedErb && nextCard.asociatedDraggerC != asociatedDraggerC)
                    {
                        Debug.Log("joj");
                        draggerB.GetBack();

                    }
                    else if (!b)
                    {
                        otherAsociatedDraggersC.Add(nextCard.asociatedDraggerC);
                    }
                }

                // Each neighbour found is counted toward pocetKaret and added to waitList, and
                // these later receive isScoredC.
                pocetKaret++;
                waitList.Add(obj);
                isOke = true;
                break;
            }
            else
            {
                isOke = false;
            }
        }
    }
    /// <summary>
    /// Finds the laid card at (x, y), records side as the side it was entered by, shares the "C"
    /// marker with it, and continues the walk on that card's own side fields.
    /// </summary>
    void FindNextCity(string startSide, string side, float x, float y)
    {
        foreach (GameObject gObj in gmg.layedCards)
        {

            if (gObj.transform.position.x == x && gObj.transform.position.y == y)
            {
                Card nextCard1 = gObj.GetComponent<Card>();
                nextCard1.lastSideC = side;
                if (asociatedDraggerC == null)
                {
                    asociatedDraggerC = nextCard1.asociatedDraggerC;
                }
                if (nextCard1.asociatedDraggerC == null)
                {
                    nextCard1.asociatedDraggerC = asociatedDraggerC;
                }


                FindScoringCity(gObj.transform.position.x, gObj.transform.position.y, nextCard1.lastSideC, ref nextCard1.s, ref nextCard1.v, ref nextCard1.j, ref nextCard1.z, ref nextCard1.Okacko);

                break;
            }
        }
    }

    /// <summary>
    /// Restores every laid card that has an "ok" side or Okacko set, adding one to scoreToAddC for
    /// each and then doubling the total; for example three touched cards give 6. Because &amp;&amp;
    /// binds tighter than ||, the first branch needs a marker and either a closed group or the
    /// game's end. That branch pays the owner and every other listed marker, moves each marker
    /// under its spawn point and sends it back. A closed group without a marker is passed to
    /// gmg.WaitScore instead.
    /// </summary>
    public void Backup()
    {
        foreach (GameObject gObj in gmg.layedCards)
        {
            Card tileToFix = gObj.GetComponent<Card>();
            if (tileToFix.s == "ok" || tileToFix.v == "ok" || tileToFix.j == "ok" || tileToFix.z == "ok" || tileToFix.Okacko == true)
            {
                SetBackup(ref tileToFix.s, ref tileToFix.v, ref tileToFix.j, ref tileToFix.z, tileToFix.waitS, tileToFix.waitV, tileToFix.waitJ, tileToFix.waitZ, ref tileToFix.Okacko);
                scoreToAddC++;
            }
        }

        scoreToAddC *= 2;

        if (asociatedDraggerC != null && isScoredC == true || asociatedDraggerC != null && gmg.TheEnd == true)
        {
            foreach (GameObject gObj in waitList)
            {
                Card card = gObj.GetComponent<Card>();
                card.isScoredC = true;

            }

            FlagDragger draggerA = asociatedDraggerC.GetComponent<FlagDragger>();
            draggerA.asociatedErb.score += scoreToAddC;
            draggerA.transform.parent = gmg.grider.spawnPoints[draggerA.x].transform;
            Debug.Log("og " + draggerA.asociatedErb.score);
            draggerA.GetBack();
            foreach (GameObject dragger in otherAsociatedDraggersC)
            {
                FlagDragger flagDragger = dragger.GetComponent<FlagDragger>();
                flagDragger.asociatedErb.score += scoreToAddC;
                flagDragger.transform.parent = gmg.grider.spawnPoints[flagDragger.x].transform;
                Debug.Log("fake " + flagDragger.asociatedErb.score);
                flagDragger.GetBack();
            }
            isScoredC = true;
            scoreToAddC = 0;
        }
        else if (isScoredC == true)
        {
            foreach (GameObject gObj in waitList)
            {
                gObj.GetComponent<Card>().isScoredC = true;
            }
            gmg.WaitScore(scoreToAddC);
            scoreToAddC = 0;
        }


    }

    /// <summary>
    /// Copies the saved sides back into the referenced fields and clears the completion flag.
    /// </summary>
    void SetBackup(ref string s, ref string v, ref string j, ref string z, string ws, string wv, string wj, string wz, ref bool Oka)
    {
        Oka = false;
        s = ws;
        v = wv;
        j = wj;
        z = wz;
    }

    /// <summary>
    /// Starts the road walk on the laid card. It counts one step and one point, counts one ending
    /// if the card is itself an ending, and then follows every "R" side. The parameters hide the
    /// fields of the same names.
    /// </summary>
    public void FindFirstScoringRoad(float x, float y, string side, string s, string v, string j, string z)
    {
        opakovani += 1;
        scoreToAdd += 1;
        if (IsRoadEnding)
        {
            nicovani += 1;
        }
        if (s == "R")
        {
            FindNextCard("s", "j", x, y + 1);
        }
        if (v == "R")
        {
            FindNextCard("v", "z", x + 1, y);
        }
        if (j == "R")
        {
            FindNextCard("j", "s", x, y - 1);
        }
        if (z == "R")
        {
            FindNextCard("z", "v", x - 1, y);
        }
    }
    /// <summary>
    /// Continues the road on a reached card. It adds one point and follows only the first "R" side,
    /// in the order s, v, j, z, that is not the entry side.
    /// </summary>
    public void FindScoringRoad(float x, float y, string side, string s, string v, string j, string z)
    {
        if (isScored == false)
        {
            opakovani += 1;
            scoreToAdd += 1;
            lastSide = side;
            if (lastSide != "s" && isScored == false && s == "R")//nahora
            {
                FindNextCard("s", "j", x, y + 1);
            }
            else if (lastSide != "v" && isScored == false && v == "R")// vpravo
            {
                FindNextCard("v", "z", x + 1, y);
            }
            else if (lastSide != "j" && isScored == false && j == "R")// dole
            {
                FindNextCard("j", "s", x, y - 1);
            }
            else if (lastSide != "z" && isScored == false && z == "R")// vlevo
            {
                FindNextCard("z", "v", x - 1, y);
            }
        }
    }

    /// <summary>
    /// One road step. If (x, y) is the starting card and no ending has been met, the road is a
    /// closed loop and it scores. Otherwise the laid card there is recorded and shares markers. A
    /// second ending scores, a first ending turns the walk back from the starting card, and any
    /// other card continues the walk. If no card is found, the code after the loop either stops or
    /// turns back.
    /// </summary>
    void FindNextCard(string startSide, string side, float x, float y)
    {
        if (opakovani == 1 && !IsRoadEnding)
        {
            startingSide = startSide;
        }
        else if (opakovani == 1)
        {
            startingSide = "";
        }
        // Reaching the starting position before any ending means the road forms a loop.
        if (x == startingTile.transform.position.x && y == startingTile.transform.position.y && nicovani < 1 && !GetBack)
        {
            Debug.Log("Road Closed");
            if(asociatedDragger != null)
            {
                FlagDragger flagDragger = asociatedDragger.GetComponent<FlagDragger>();
                flagDragger.asociatedErb.score += scoreToAdd;
                // Each paid marker is moved under the spawn point chosen by its x index before
                // GetBack is called on it.
                flagDragger.transform.parent = gmg.grider.spawnPoints[flagDragger.x].transform;
                Debug.Log("og S" + flagDragger.asociatedErb.score);
                isScored = true;
                flagDragger.GetBack();
                foreach (GameObject dragger in otherAsociatedDraggers)
                {
                    FlagDragger flagDragger1 = dragger.GetComponent<FlagDragger>();
                    flagDragger1.asociatedErb.score += scoreToAdd;
                    flagDragger1.transform.parent = gmg.grider.spawnPoints[flagDragger1.x].transform;
                    Debug.Log("fake S" + flagDragger1.asociatedErb.score);
                    flagDragger1.GetBack();
                }
            }
            if(asociatedDragger == null)
            {
                // A closed road with no marker is passed to GameManage.WaitScore.
                gmg.WaitScore(scoreToAdd);
                isScored = true;
            }
            GetBack = true;
        }
        else
        {
            foreach (GameObject gObj in gmg.layedCards)
            {

                if (gObj.transform.position.x == x && gObj.transform.position.y == y && GetBack == false)
                {
                    waitListR.Add(gObj);
                    Card nextCard = gObj.GetComponent<Card>();
                    nextCard.lastSide = side;
                    if (asociatedDragger == null)
                    {
                        asociatedDragger = nextCard.asociatedDragger;
                    }
                    if (nextCard.asociatedDragger == null)
                    {
                        nextCard.asociatedDragger = asociatedDragger;
                    }
                    // When both markers belong to the same owner, the neighbour's marker is sent
                    // back. A marker from a different owner is added once to the list that shares
                    // the payout.
                    if (nextCard.asociatedDragger != null && nextCard.asociatedDragger != asociatedDragger)
                    {
                        FlagDragger draggerA = asociatedDragger.GetComponent<FlagDragger>();
                        FlagDragger draggerB = nextCard.asociatedDragger.GetComponent<FlagDragger>();
                        if(!otherAsociatedDraggers.Contains(nextCard.asociatedDragger))
                        {
                            if (draggerA.asociatedErb == draggerB.asociatedErb && nextCard.asociatedDragger != asociatedDragger)
                            {
                                Debug.Log("joj");
                                if(asociatedDragger != draggerB.gameObject)
                                {
                                    draggerB.GetBack();
                                }

                            }
                            else
                            {
                                otherAsociatedDraggers.Add(nextCard.asociatedDragger);
                            }
                        }

                    }

                    if (nextCard.IsRoadEnding)
                    {
                        if (nicovani >= 1 && !GetBack && !NotScorable)
                        {
                            Debug.Log("Road Closed");
                            // The ending card adds its own point here, because FindScoringRoad
                            // does not run on ending cards.
                            scoreToAdd += 1;
                            if(asociatedDragger != null)
                            {
                                FlagDragger flagDragger = asociatedDragger.GetComponent<FlagDragger>();
                                flagDragger.asociatedErb.score += scoreToAdd;
                                flagDragger.transform.parent = gmg.grider.spawnPoints[flagDragger.x].transform;
                                Debug.Log("og R" + flagDragger.asociatedErb.score);
                                isScored = true;
                                flagDragger.GetBack();
                                foreach (GameObject dragger in otherAsociatedDraggers)
                                {
                                    FlagDragger flagDragger1 = dragger.GetComponent<FlagDragger>();
                                    flagDragger1.asociatedErb.score += scoreToAdd;
                                    flagDragger1.transform.parent = gmg.grider.spawnPoints[flagDragger1.x].transform;
                                    Debug.Log("fake R" + flagDragger1.asociatedErb.score);
                                    flagDragger1.GetBack();
                                }
                            }
                            if(asociatedDragger == null)
                            {
                                gmg.WaitScore(scoreToAdd);
                                isScored = true;
                            }

                            nicovani = 0;
                            return;
                        }
                        else if (nicovani == 0 && !GetBack)
                        {
                            // The first ending reverses direction: the walk restarts at the
                            // starting card with startingSide excluded.
                            nicovani += 1;
                            FindScoringRoad(startingTile.transform.position.x, startingTile.transform.position.y, startingSide, startingTile.s, startingTile.v, startingTile.j, startingTile.z);
                            return;
                        }
                    }
                    else
                    {
                        FindScoringRoad(gObj.transform.position.x, gObj.transform.position.y, nextCard.lastSide, nextCard.s, nextCard.v, nextCard.j, nextCard.z);
                        return;
                    }
                }
            }
        }

        // No card was found at (x, y). If an ending was already met, the road is open at both
        // ends, so the walk stops without scoring and resets its counters.
        if (nicovani >= 1)
        {
            GetBack = true;
            lastSide = "";
            nicovani = 0;
            NotScorable = false;

        }
        else if (nicovani == 0 && !GetBack)
        {
            // An open edge on the first pass marks the road NotScorable and turns back, so an
            // ending met later does not score.
            NotScorable = true;
            nicovani += 1;
            FindScoringRoad(startingTile.transform.position.x, startingTile.transform.position.y, startingSide, startingTile.s, startingTile.v, startingTile.j, startingTile.z);

        }
    }

    /// <summary>
    /// At the game's end, every visited road card takes the road's marker. If the road scored,
    /// every visited card is flagged so later walks stop at it.
    /// </summary>
    public void RoadScore()
    {
        if (gmg.TheEnd == true)
        {
            foreach (GameObject gObj in waitListR)
            {
                Card card = gObj.GetComponent<Card>();
                card.asociatedDragger = asociatedDragger;
            }

        }
        if (isScored == true)
        {
            foreach (GameObject gObj in waitListR)
            {
                Card card = gObj.GetComponent<Card>();
                card.isScored = true;
            }
        }
    }

    /// <summary>
    /// Turns the rejected tile red for half a second. CheckTile starts this when the sides do not
    /// match.
    /// </summary>
    IEnumerator Change(Tile tile)
    {

        tile.sprite.color = Color.red;
        yield return new WaitForSeconds(0.5f);
        tile.sprite.color = Color.white;
    }


    /// <summary>
    /// Each side must equal the tile's expected side or be empty there. Any mismatch frees the tile
    /// and sets clickState back to 2 to keep dragging.
    /// </summary>
    void CheckTile(Tile tileToCheck)
    {
        // TheWholeThing calls this only with the tile that FindTile found.
        if (asociatedTile != null && tileToCheck.s == s || tileToCheck.s == "")
        {
            if (tileToCheck.v == v || tileToCheck.v == "")
            {
                if (tileToCheck.j == j || tileToCheck.j == "")
                {
                    if (!(tileToCheck.z == z) && !(tileToCheck.z == ""))
                    {

                        //sent off
                        asociatedTile.SpotOcupied = false;
                        StartCoroutine(Change(asociatedTile));
                        asociatedTile = null;
                        clickState = 2;
                        Follow();

                    }
                }
                else
                {

                    //sent off
                    asociatedTile.SpotOcupied = false;
                    StartCoroutine(Change(asociatedTile));
                    asociatedTile = null;
                    clickState = 2;
                    Follow();
                }
            }
            else
            {

                //sent off
                asociatedTile.SpotOcupied = false;
                StartCoroutine(Change(asociatedTile));
                asociatedTile = null;
                clickState = 2;
                Follow();
            }
        }
        else
        {

            //sent off
            asociatedTile.SpotOcupied = false;
            StartCoroutine(Change(asociatedTile));
            asociatedTile = null;
            clickState = 2;
            Follow();
        }

    }

    void Update()
    {

        // Each press of R turns an unlaid card 90° clockwise and shifts its sides: v gets the old
        // s, s the old z, z the old j, and j the old v. For example, s = "R" with the other sides
        // empty becomes v = "R".
        if (Layed == false && Input.GetKeyDown(KeyCode.R))
        {
            gameObject.transform.Rotate(0, 0, -90, Space.World);
            string temp = v;
            v = s;
            s = z;
            z = j;
            j = temp;
            waitV = v;
            waitS = s;
            waitZ = z;
            waitJ = j;
        }
    }

    /// <summary>
    /// Copies this card's sides onto the tile, which CheckTile compares against for later
    /// placements.
    /// </summary>
    void SetTile(Tile tileToSet)
    {
        tileToSet.s = s;
        tileToSet.v = v;
        tileToSet.z = z;
        tileToSet.j = j;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        IsHere = true;
    }
    void OnTriggerExit2D(Collider2D other)
    {
        IsHere = false;
    }
    /// <summary>
    /// Runs once per frame while clickState is 2 and moves the card to the mouse's world point.
    /// </summary>
    IEnumerator Follow()
    {
        while (clickState == 2)
        {
            mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            transform.position = mousePos;
            yield return null;
        }
    }
}
