/*
 * Builds a deck holding HowMany copies of each prefab in cards. Each draw picks a random entry,
 * spawns it at this object's position as a child, and removes that entry from the deck. A text
 * field shows how many cards remain every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Drawer : MonoBehaviour
{
    public List<GameObject> cards;
    public List<GameObject> spawnedCards;

    GameObject spawnedCard;

    Transform mc;

    GameManage gmg;

    public List<GameObject> cardsToSpawn;

    public TextMeshProUGUI textM;

    int i = 0;

    public bool IsLayed;

    public int count;

    void Start()
    {
        foreach(GameObject gObj in cards)
        {
            Card card = gObj.GetComponent<Card>();
            for(int i = 0; i < card.HowMany; i++)
            {
                cardsToSpawn.Add(gObj);
            }
        }
        SpawnCard();
    }

    private void Update()
    {
        textM.text = cardsToSpawn.Count.ToString();
    }

    public void SpawnCard()
    {
        // The integer overload of Random.Range excludes its maximum, so i runs from 0 to Count -
        // 1.
        i = Random.Range(0, cardsToSpawn.Count);
        spawnedCard = Instantiate(cardsToSpawn[i], transform.position, Quaternion.identity);
        cardsToSpawn.RemoveAt(i);
        spawnedCards.Add(spawnedCard);
        // The card stays a child of the spawner until Card.TheWholeThing clears its parent when it
        // is laid.
        spawnedCard.transform.parent = transform;
    }
}
