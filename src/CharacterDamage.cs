using UnityEngine;

public class CharacterDamage : MonoBehaviour
{
    /// <summary>
    /// Damage amounts per attack type, as whole health points.
    /// </summary>
    public int hitDamage = 5;
    public int uppercutDamage = 10;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
