using UnityEngine;

/// <summary>
/// Has no behaviour. Monastery state is kept on Card instead.
/// </summary>
public class Monastry : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
        


}
