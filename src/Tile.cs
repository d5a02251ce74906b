using UnityEngine;

/// <summary>
/// A free grid cell next to placed cards. s, v, j, z hold the edge values that a card placed here
/// must face, set by GenerateGrid.
/// </summary>
public class Tile : MonoBehaviour //widget na ploše
{
    public bool SpotOcupied;
    public string s;
    public string v;
    public string j;
    public string z;
    public SpriteRenderer sprite;
    // Start is called before the first frame update
    void Start()
    {
        sprite = gameObject.GetComponent<SpriteRenderer>();
    }

}
