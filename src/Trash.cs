/*
 * Lets a player discard the drawn card to pass the turn. A card entering the trigger opens the lid
 * and is remembered. TrashOut destroys it, marks the turn played and calls SwitchPlayer. The bin
 * hides itself once more than five turns have passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Trash : MonoBehaviour
{
    public Sprite opened;
    public Sprite closed;
    public GameManage gmg;
    public GameObject toDestroy;
    public Drawer drawer;
    // Start is called before the first frame update
    void Start()
    {
        gmg= GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
        drawer= GameObject.FindGameObjectWithTag("Spawner").GetComponent<Drawer>();
    }
    // Update is called once per frame
    void Update()
    {
        if (gmg.rounds > 5)
        {
            gameObject.SetActive(false);
        }
    }

    public void TrashOut()
    {
        drawer.spawnedCards.Remove(toDestroy);
        Destroy(toDestroy);
        gmg.Played = true;
        gmg.SwitchPlayer();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        gameObject.GetComponent<Image>().sprite = opened;
        toDestroy = other.gameObject;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        gameObject.GetComponent<Image>().sprite = closed;
        toDestroy = null;
    }
}
