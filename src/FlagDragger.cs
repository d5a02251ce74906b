/*
 * Lets a player drag one of their flags onto the card placed this turn, to claim a road, city or
 * monastery on it. A first click starts the Follow coroutine. A second click over a collider snaps
 * the flag to whole coordinates and hands off to FindCard. FindCard checks the card's sides,
 * records the flag on the card, pays any held score through GameManage and ends the turn with
 * SwitchPlayer. On double cards the player may first choose through Grider's buttons, and that
 * choice re-enters FindCard as WhatToSet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlagDragger : MonoBehaviour
{
    //Promenne
    private int clickState = 1;
    /// <summary>
    /// Set by any collider touching the flag's trigger, not only by cards; it decides whether a
    /// second click tries a drop or cancels.
    /// </summary>
    private bool OnSpot;
    public  bool isSet;
    /// <summary>
    /// Index into grider.spawnPoints, assigned by Grider and wrapping every seven flags, so flags
    /// of different players share spawn points.
    /// </summary>
    public  int x;
    /// <summary>
    /// 1-based player number: it picks the object tagged "Erb " plus this number, and GetBack
    /// compares erbNummer-1 with gmg.i.
    /// </summary>
    public int erbNummer;
    /// <summary>
    /// Forced choice for FindCard: 0 none, 1 road, 2 city, 3 monastery; each successful placement
    /// resets it to 0.
    /// </summary>
    public int WhatToSet = 0;
    private Vector3 mousePos;
    private Camera cam;
    private Grider grider;
    public Transform startPos;
    public Vector2 setPos;
    public Card asociatedCard;
    private GameManage gmg;
    public Erb asociatedErb;

    private void Start()
    {
        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
        grider = GameObject.FindGameObjectWithTag("Grider").GetComponent<Grider>();
        cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        asociatedErb = GameObject.FindGameObjectWithTag("Erb " + erbNummer).GetComponent<Erb>();
        grider.flagDraggers.Add(gameObject);

    }

    /// <summary>
    /// Runs while clickState is 2. Setting clickState back to 1 ends the loop on its next frame,
    /// which is how a drop or cancel releases the flag.
    /// </summary>
    IEnumerator Follow() //Drzení vlajky
    {
        // Parenting under the spawn point and shrinking to 0.8 mark the flag as held; the return
        // paths in OnMouseDown and GetBack set the scale back to 1.
        transform.parent = grider.spawnPoints[x].transform;
        transform.localScale = new Vector2(0.8f, 0.8f);
        while (clickState == 2)
        {

            mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
            transform.position = mousePos;

            yield return null;
        }



    }
    //Prvotní kouknutí na chování při kliknutí na vlajku
    public void OnMouseDown()
    {

       
            // Dragging needs an unset flag, gmg.IsCarding false and no flag set yet this turn
            // (DraggersSet 0). When the guard fails, a click ends any drag and puts the flag back
            // at its spawn point at full scale.
            if (!isSet && !gmg.IsCarding && gmg.DraggersSet == 0)
            {
            // clickState alternates: 1 means resting, 2 means following the mouse. The second click
            // either places the flag or returns it.
            if (clickState == 1)
            {
                clickState = 2;
                StartCoroutine(Follow());
            }
            else if (OnSpot)
            {
                WholeThing(); //Pokud na něco sáhnu
            }
            else
            {
                // A second click away from any collider cancels; Follow sees clickState 1 on its
                // next frame and stops.
                clickState = 1;
                transform.parent = grider.spawnPoints[x].transform;
                transform.localScale = new Vector2(1f, 1f);
                transform.position = startPos.position;
            }
            }
            else
            {
                clickState = 1;
                transform.parent = grider.spawnPoints[x].transform;
                transform.position = startPos.position;
                transform.localScale = new Vector2(1f, 1f);
            }
    }
    public void GetBack()
    {
        transform.parent = grider.spawnPoints[x].transform;
        transform.position = new Vector2(startPos.position.x, startPos.position.y);
        transform.localScale = new Vector2(1f, 1f);
        // gmg.i is the 0-based index of the current player, so a returned flag stays visible only
        // if it is that player's; for erbNummer 3 that means gmg.i == 2.
        if (gmg.i != erbNummer-1)
        {
            gameObject.SetActive(false);
        }
        isSet = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        OnSpot = true;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        OnSpot = false;
    }

    private void WholeThing()
    {

        transform.parent = null;
        // Rounds to the nearest whole coordinates, e.g. (2.4, -0.6) becomes (2, -1), so the exact
        // equality test in FindCard can match a card lying on whole coordinates.
        setPos = new Vector2(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.y));
        // A rejected drop makes FindCard set clickState back to 2 in this same frame, so the
        // running Follow loop never sees 1 and keeps dragging; an accepted drop leaves it at 1 and
        // Follow ends.
        clickState = 1;

        transform.position = setPos;
        FindCard();


    }

    /// <summary>
    /// Accepts the drop only on the card placed this turn (gmg.justPlaced) at exactly the flag's
    /// snapped position. A drop anywhere else leaves clickState at 2, so the flag keeps following.
    /// </summary>
    public void FindCard()
    {

        //Pokud je to monastýř, z vlajky se rovnou stává setová vlajka
        //Pokud na silnici není postavena vlajka a zároveň se na silnici nachazi, nebo jsem na dvojšrtku a využiji silnice
        //Stejné jako nad ale pro města
        
        foreach (GameObject layedCard in gmg.layedCards)
        {
            // The method returns after the first card at this position, whichever branch runs.
            if (layedCard.transform.position.x == transform.position.x && layedCard.transform.position.y == transform.position.y && gmg.justPlaced == layedCard)
            {
                asociatedCard = layedCard.GetComponent<Card>();

                // Monastery placement, for a plain monastery or a forced choice 3; the flag goes
                // into asociatedDraggerC, the slot cities also use. A monastery already marked
                // SetMonastry pays its held points at once and leaves gmg.monastries, so it is not
                // counted again.
                if ((WhatToSet == 3) || asociatedCard.IsMonastry && !asociatedCard.IsDouble)
                {
                    
                    asociatedCard.asociatedDraggerC = gameObject;
                    isSet = true;
                    if (asociatedCard.SetMonastry)
                    {
                        Debug.Log("nene");
                        gmg.SetWaitScore(this);
                        gmg.monastries.Remove(layedCard);
                    }
                    gmg.DraggersSet = 1;
                    WhatToSet = 0;
                    gmg.SwitchPlayer();
                }
                else if (asociatedCard.asociatedDragger == null && ((!asociatedCard.IsDouble && ((asociatedCard.s == "R" || asociatedCard.v == "R" || asociatedCard.j == "R" || asociatedCard.z == "R"))) || WhatToSet == 1))
                {
                    
                    asociatedCard.asociatedDragger = gameObject;
                    if (asociatedCard.isScored)
                    {
                        gmg.SetWaitScore(this);
                    }
                    // The road scan and Backup run after the dragger is assigned, so the scan can
                    // see this card's own flag. A road that closed before the flag came is not
                    // traced again, so it pays its held points once.
                    if (!asociatedCard.isScored)
                    {
                        asociatedCard.FindFirstScoringRoad(asociatedCard.transform.position.x, asociatedCard.transform.position.y, "", asociatedCard.s, asociatedCard.v, asociatedCard.j, asociatedCard.z);
                    }
                    asociatedCard.Backup();
                    isSet = true;
                    ToRoad(asociatedCard);
                    gmg.DraggersSet = 1;
                    Debug.Log("hotovo");

                    // GetBack runs again after ToRoad has moved the flag onto the card, so a flag
                    // placed on an already scored road ends at its spawn point.
                    if (asociatedCard.isScored)
                    {
                        GetBack();
                    }

                    WhatToSet = 0;
                    gmg.SwitchPlayer();
                    
                }
                else if (asociatedCard.asociatedDraggerC == null && (!asociatedCard.IsDouble && ((asociatedCard.s == "C" || asociatedCard.v == "C" || asociatedCard.j == "C" || asociatedCard.z == "C")) || WhatToSet == 2))
                {
                    
       
                    asociatedCard.asociatedDraggerC = gameObject;
                    isSet = true;
                    ToCity(asociatedCard);
                    // The same flag is written into each waitList card that has no city flag yet,
                    // so EndGame can score those cards for it too.
                    foreach (var card in asociatedCard.waitList)
                    {
                        var waitedCard = card.GetComponent<Card>();
                        if (waitedCard.asociatedDraggerC == null)
                        {
                            waitedCard.asociatedDraggerC = this.gameObject;
                        }
                    }
                    // On an already scored city the held points are paid and the flag returns;
                    // DraggersSet stays 0 in this path.
                    if (asociatedCard.isScoredC)
                    {
                        gmg.SetWaitScore(this);
                        WhatToSet = 0;
                        gmg.SwitchPlayer();
                    }
                    else
                    {
                        gmg.DraggersSet = 1;
                        WhatToSet = 0;
                        gmg.SwitchPlayer();
                    }

                }
                else if (asociatedCard.IsDouble && (asociatedCard.asociatedDragger == null || asociatedCard.asociatedDraggerC == null))
                {
                    if (asociatedCard.IsMonastry && asociatedCard.asociatedDragger == null && asociatedCard.asociatedDraggerC == null)
                    {
                        // The flag stays snapped with clickState 1 until Grider.SetBack supplies
                        // the choice.
                        grider.SetButtons(this, asociatedCard);
                    }
                    else if (asociatedCard.asociatedDraggerC != null)
                    {
                        WhatToSet = 1;
                        FindCard();
                    }
                    else if (asociatedCard.asociatedDragger != null && asociatedCard.IsMonastry)
                    {
                        WhatToSet = 3;
                        FindCard();
                    }
                    else if(asociatedCard.asociatedDragger == null && asociatedCard.asociatedDraggerC == null)
                    {
                        grider.SetButtons(this, asociatedCard);
                    }
                    else if(asociatedCard.asociatedDragger != null)
                    {
                        WhatToSet = 2;
                        FindCard();
                    }
                }
                else
                {
                    // Calling an IEnumerator without StartCoroutine does nothing. Only clickState = 2
                    // has an effect here.
                    Follow();
                    clickState = 2;
                }
                
               
                
               
                return;
            }
        }

        // No card placed this turn sits at this exact spot, so the drag resumes as for a rejected
        // card.
        clickState = 2;
        Follow();

    }

    /// <summary>
    /// Moves the flag 0.33 from the card centre toward the first "R" side, checked in s, v, j, z
    /// order (s +y, v +x, j -y, z -x). Example: a card at (3, 1) whose first road side is v puts
    /// the flag at (3.33, 1).
    /// </summary>
    private void ToRoad(Card cardSet)
    {
        if (cardSet.s == "R")
        {
            transform.position = new Vector2(cardSet.transform.position.x, cardSet.transform.position.y + 0.33f);
        }
        else if (cardSet.v == "R")
        {
            transform.position = new Vector2(cardSet.transform.position.x + 0.33f, cardSet.transform.position.y);
        }
        else if (cardSet.j == "R")
        {
            transform.position = new Vector2(cardSet.transform.position.x, cardSet.transform.position.y - 0.33f);
        }
        else if (cardSet.z == "R")
        {
            transform.position = new Vector2(cardSet.transform.position.x - 0.33f, cardSet.transform.position.y);
        }
    }
    /// <summary>
    /// Same offsets and order as ToRoad, for the first "C" side.
    /// </summary>
    private void ToCity(Card cardSet)
    {
        if (cardSet.s == "C")
        {
            transform.position = new Vector2(cardSet.transform.position.x, cardSet.transform.position.y + 0.33f);
        }
        else if (cardSet.v == "C")
        {
            transform.position = new Vector2(cardSet.transform.position.x + 0.33f, cardSet.transform.position.y);
        }
        else if (cardSet.j == "C")
        {
            transform.position = new Vector2(cardSet.transform.position.x, cardSet.transform.position.y - 0.33f);
        }
        else if (cardSet.z == "C")
        {
            transform.position = new Vector2(cardSet.transform.position.x - 0.33f, cardSet.transform.position.y);
        }
    }
}
