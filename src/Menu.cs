/*
 * Drives the start menu. It sets the player count stored on GameManage and opens or closes the
 * letter panel. It scrolls the camera with w and s. Starting activates the GameManage object and
 * hides the menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Menu : MonoBehaviour
{
    public GameObject gmg;
    public GameObject letterClosed;
    public GameObject letterOpen;
    public GameObject closeLetter;
    public GameObject start;
    public TextMeshProUGUI open;
    public TextMeshProUGUI textM;
    public Camera cam;
    private float waiting = 0.1f;
    private GameManage gmgS;
    private bool moving;

    /// <summary>
    /// moving blocks a second Move while one waits, so the camera steps 0.5 units at most every 0.1
    /// s.
    /// </summary>
    void Update()
    {
        if (!moving && (Input.GetKey("w") || Input.GetKey("s")))
        {
            StartCoroutine(Move());
        }

    }
    IEnumerator Move()
    {
        moving = true;
        if (Input.GetKey("w"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x, cam.transform.position.y + .5f);
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

        if (Input.GetKey("s"))
        {
            cam.transform.position = new Vector2(cam.transform.position.x, cam.transform.position.y - .5f);
            yield return new WaitForSeconds(waiting);
            moving = false;
        }

    }

    public void Up()
    {
        gmgS = gmg.GetComponent<GameManage>();
        // Up and Down keep the player count between 2 and 5; the label is refreshed even when the
        // value does not change.
        if (gmgS.players < 5)
        {
            gmgS.players = gmgS.players + 1;
        }
        textM.text = gmgS.players.ToString();
    }

    public void Down() 
    {
        gmgS = gmg.GetComponent<GameManage>();
        if (gmgS.players > 2)
        {
            gmgS.players = gmgS.players - 1;
        }
        textM.text = gmgS.players.ToString();
    }

    public void OpenLetter() //Pohled na tlačítko
    {
        
        letterOpen.SetActive(true);
        closeLetter.SetActive(true);
        open.text = "Close";
        letterClosed.SetActive(false);
    }
    public void CloseLetter() //Dopis po kliknutí na tlačítko
    {
        letterOpen.SetActive(false);
        closeLetter.SetActive(false);
        open.text = "Open";
        letterClosed.SetActive(true);
    }

    public void Starting()
    {
        gmgS = gmg.GetComponent<GameManage>();
        // Nothing happens with fewer than two players.
        if (gmgS.players > 1)
        {
            gmg.SetActive(true);
            gameObject.SetActive(false);
        }
    }


}
