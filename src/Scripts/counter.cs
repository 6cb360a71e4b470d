using UnityEngine;
using UnityEngine.UI;

public class counter : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector value with the first child Text.
        countText = GetComponentInChildren<Text>();


    }

    // Update is called once per frame
    void Update()
    {
        // Shows the spawner's live count each frame; tracker must be assigned.
        countText.text = "" + tracker.enemyAmount ;
        print(countText.text);
    }
    public EnemySpawnerScript tracker;
    public Text countText;

    public int num;
}
