/*
 * Holds a score that cards add to when they pay this owner's marker, and displays it every frame.
 */
using UnityEngine;
using TMPro;

public class Erb : MonoBehaviour
{
    public int score;
    GameManage gmg;
    public TextMeshProUGUI textM;
    public string number;

    void Start()
    {
        gmg = GameObject.FindGameObjectWithTag("Game Manager").GetComponent<GameManage>();
    }

    void Update()
    {
        textM.text = score.ToString();
    }
}
