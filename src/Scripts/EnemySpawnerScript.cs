using UnityEngine;
using UnityEngine.UI;

public class EnemySpawnerScript : MonoBehaviour
{

    private Vector3 offset = new Vector3(2, 0, 2);

    public int enemyAmount;
    public Text numAmount;

    public GameObject[] enemyArray = new GameObject[3];

    // Start is called before the first frame update
    void Start()
    {
        // Takes the first Text in the scene, replacing any inspector value.
        numAmount = FindObjectOfType<Text>();
    }

    /// <summary>
    /// Each call adds two enemies of one type, one shifted by (2,0,2); none during the special.
    /// </summary>
    public void spawn(int enemy, Vector3 position)
    {
        if (WhipController.special)
            return;
        // enemy must index enemyArray, 0 to 2 at the default size.
        Instantiate(enemyArray[enemy], position + offset, Quaternion.identity);
        Instantiate(enemyArray[enemy], position, Quaternion.identity);
        enemyAmount = enemyAmount + 2;
    }

    // Update is called once per frame
    void Update()
    {

    }

    
}
