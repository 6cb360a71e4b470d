/*
 * Each frame the enemy turns toward the object tagged Player and moves at it. A hit from a
 * Chain-tagged object plays a sound, flashes the hit colour and subtracts the whip's damage. At
 * zero health the enemy freezes, then two seconds later credits the player, updates the spawner's
 * count, asks it to spawn more and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _EnemyBaseClass : MonoBehaviour
{
    public EnemySpawnerScript spawner;

    public int health_init;
    public int health_curr;
    public float moveSpeed;
    public int damage;
    public int enemy;
    public int points = 3;

    public Transform target;
    public Color colorHit;
    public Color colorBase;
    bool hit;
    AudioSource onHit;
    Color maskColor;

    public int rotationSpeed = 2;

    // Start is called before the first frame update
    private void Awake()
    {
        // Awake runs after the subclass constructor has set health_init, so the preset health
        // carries over.
        health_curr = health_init;
    }
    
    void Start()
    {
        onHit = GetComponent<AudioSource>();
        target = GameObject.FindGameObjectWithTag("Player").transform;

        GetComponentInChildren<Renderer>().material.color = colorBase;
    }

    // when hit by player attack
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Chain")
        {
            
            onHit.Play();
            // The chain object's parent must carry a WhipController, whose damage defaults to 1.
            StartCoroutine(TakeDamage(collision.gameObject.transform.parent.GetComponent<WhipController>().DealDamage()));
        }   
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(target.position - transform.position), rotationSpeed * Time.deltaTime);
        // Moves moveSpeed units per second along its facing, so speed 8 covers 8 units a second.
        transform.position += transform.forward * moveSpeed * Time.deltaTime;

        if (spawner.enemyAmount >= 30)
        {
        }

    }

    public int DealDamage()
    {
        return damage;
    }

    // reduce health and handle death
    IEnumerator TakeDamage(int DamageDealt)
    {
        health_curr = health_curr - DamageDealt;

        GetComponentInChildren<Renderer>().material.color = colorHit;
        yield return new WaitForSeconds(.1f);
        GetComponentInChildren<Renderer>().material.color = colorBase;
        // The death check runs after the 0.1 second flash, so a dead enemy keeps the hit colour.
        if (health_curr <= 0)
        {
            GetComponentInChildren<Renderer>().material.color = colorHit;
            Invoke("Death",2.0f);
            // Disabling the enemy stops its movement during the two-second wait before Death.
            enabled = false;
        }
    }

    void Death()
    {
        target.GetComponent<PlayerController>().EnemyKilled(points);
        enabled = true;
        spawner.enemyAmount--;
        // The count drops by one, then spawn adds two unless the special is active, so each kill
        // nets one extra enemy.
        spawner.spawn(enemy, transform.position);
        Destroy(gameObject);
    }
}
