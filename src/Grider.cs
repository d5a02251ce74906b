/*
 * Creates each active player's flags at the spawn points and carries the road or city choice for
 * double cards back to the waiting flag. SetButtons shows the two buttons and remembers the flag;
 * SetBack hides them, passes the chosen value and reruns that flag's FindCard.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grider : MonoBehaviour
{
    public List<GameObject> spawnPoints; //Spawn vlajek.
    public List<GameObject> flagDraggersPrefab; //Herní vlajky
    public List<GameObject> flagDraggers;
    private GameManage gmg; 
    public GameObject cityButton;
    public GameObject roadButton;
    private FlagDragger waitDragger;
    public Card waitMonstary;
    private int i;
    private int index;

    void Start()
    {
        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
        foreach (GameObject flag in flagDraggersPrefab)
        {
            // One prefab per active player, each copied once per spawn point, so flagDraggers
            // lists the flags in seat order.
            if (index < gmg.players)
            {
                foreach (GameObject spawner in spawnPoints) //Tvorba vlajek
                {
                    GameObject spawnedFlag = Instantiate(flag, spawner.transform.position, Quaternion.identity, spawner.transform);
                    flagDraggers.Add(spawnedFlag);
                    var flagDragger = spawnedFlag.GetComponent<FlagDragger>();
                    flagDragger.startPos = spawner.transform;
                    flagDragger.x = i;

                    // Flags past the first seven belong to later players: they start hidden and x
                    // wraps modulo 7, e.g. i = 9 gives x = 2.
                    if (i > 6)
                    {
                        flagDragger.x = i % 7;
                        spawnedFlag.SetActive(false);
                        i++;
                    }
                    else
                    {
                        i++;
                    }
                }
                index++;
            }
        }
    }

    public void SetButtons(FlagDragger dragg, Card cardS)
    {
        if (cardS.IsMonastry)
        {
            waitMonstary = cardS;
        }
        roadButton.SetActive(true);
        cityButton.SetActive(true);
        waitDragger = dragg;
    }
    public void SetBack(int value)
    {
        // value uses FindCard's codes: 1 road, 2 city, 3 monastery.
        waitDragger.WhatToSet = value;
        roadButton.SetActive(false);
        cityButton.SetActive(false);
        waitDragger.FindCard();
    }
}
