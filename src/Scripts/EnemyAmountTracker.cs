using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds an enemy count and label set in the inspector.
/// </summary>
public class EnemyAmountTracker : MonoBehaviour
{
    public Text countText;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int EnemyAmount;


}
