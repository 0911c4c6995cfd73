using UnityEngine;

/// <summary>
/// Empty component; it holds no state and reacts to no frame events.
/// </summary>
public class BubbleManager : MonoBehaviour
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
