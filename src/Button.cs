/*
 * Forwards a button press to GameManage.SwitchPlayer, using the manager found by tag at start.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    GameManage gmg;
    void Start()
    {
        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
    }

    public void SetAlarm()
    {
        gmg.SwitchPlayer();
    }
}
