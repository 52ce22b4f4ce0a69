using UnityEngine;

/// <summary>
/// Component with empty Start and Update; it currently has no behavior.
/// </summary>
public class WeaponUpgradeConfig : MonoBehaviour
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
