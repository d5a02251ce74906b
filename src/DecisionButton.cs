/*
 * Button handlers. City and Road pass a choice number to Grider.SetBack; City passes 3 instead of
 * 2 while grider.waitMonstary is set. End sets TheEnd before EndGame.
 */
using UnityEngine;

public class DecisionButton : MonoBehaviour
{
    Grider grider;
    public GameManage gmg;
    void Start()
    {
        grider = GameObject.FindGameObjectWithTag("Grider").GetComponent<Grider>();
        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
    }

    public void City()
    {
        if(grider.waitMonstary != null)
        {
            grider.SetBack(3);
        }
        else
        {
            grider.SetBack(2);
        }

    }
    public void Road()
    {
        grider.SetBack(1);
    }
    public void End()
    {
        gmg.TheEnd = true;
        gmg.EndGame();
    }
}
