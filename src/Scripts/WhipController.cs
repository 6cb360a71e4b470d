using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhipController : MonoBehaviour
{
    //animate tip
    public Transform guide;//handle location

    PlayerController player;

    // Start is called before the first frame update
    void Start()
    {
        player = GetComponentInParent<PlayerController>();
        // Static, so reset here; otherwise it would survive a scene reload.
        special = false;
        sound = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // reduce special over time when active
        if (special)
            player.special.value = player.special.value - Time.deltaTime;

        // activate special
        if (player.numLinks == 7 && Input.GetKeyDown(KeyCode.Joystick1Button3) && !special)
        {
            // Needs all 7 links; doubles points and blocks spawning until SetSpecialFalse.
            special = true;
            player.multipler = 2;
            StartCoroutine(SetSpecialFalse());
            sound.Play();
        }
    }

    public int DealDamage()
    {
        return damage;
    }

    // turn off special and reduce growth
    IEnumerator SetSpecialFalse()
    {
        // Twenty seconds, matching the slider drain of one per second.
        yield return new WaitForSeconds(20f);
        special = false;
        player.multipler = 1;
        // Ending the special drops the chain back to 4 links.
        player.ShrinkChain();
    }

    public int damage = 1;
    public float chainLength = 3;
    /// <summary>
    /// Static so EnemySpawnerScript can read it without a reference.
    /// </summary>
    public static bool special;
    AudioSource sound;
}
