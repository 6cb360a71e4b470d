/*
 * Moves the player with the left stick and swings a chain weapon with the right stick. While
 * aiming, stamina drains and the chain is shown and can collide; otherwise the chain is hidden and
 * stamina and cooldown recover. Enemy contacts cost health and count as hits, and enough hits grow
 * the chain by one link, which raises its speed, stamina cap and special. ShrinkChain cuts the
 * chain back to four links, EnemyKilled adds score, and zero health shows the menu and stops the
 * player.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The menu canvas stays hidden until Dead enables it.
        menu.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // unity-specific movement management
        float horizontalAxis = Input.GetAxis("Horizontal");
        float verticalAxis = Input.GetAxis("Vertical");
        Vector3 movement = new Vector3(horizontalAxis, 0, verticalAxis);
        // Velocity is overwritten every frame, so releasing the stick stops the player at once.
        rb.velocity = movement * speed;

        // chain rotation and chain attack direction update
        chainDir = new Vector3(Input.GetAxis("Horizontal_Right"), 0, Input.GetAxis("Vertical_Right"));

        // An attack needs the stick pushed past 0.1, stamina left, and more than 20 frames of
        // recovery since stamina last ran out.
        if (chainDir.magnitude > 0.1f && stamina.value > 0 && cooldown > 20){
            
            // The clamp caps chain speed. At throwSpeed 1 and limit 5, full tilt gives a speed of
            // about 1. After three growths (7 and 11) it gives 7.
            chainControl.velocity = Vector3.ClampMagnitude(chainDir * throwSpeed, chainSpeedLimit);

            // Renderers and box colliders are switched on only on the first frame of an attack.
            if(attacking == false) {
                
                MeshRenderer[] chainParts;
                chainParts = chain.GetComponentsInChildren<MeshRenderer>();
                foreach (var part in chainParts)
                    part.enabled = true;
                BoxCollider[] chainColliders;
                chainColliders = chain.GetComponentsInChildren<BoxCollider>();
                foreach (var part in chainColliders)
                    part.enabled = true;
                attacking = true;
            }
            // Each attacking frame drains one stamina point.
            stamina.value--;
        }
        else 
        {
            // Running stamina down to zero resets the cooldown, so more than 20 idle frames must
            // pass before the next attack.
            if(cooldown > 0 && stamina.value == 0)
                cooldown = 0;
            if(attacking == true) {

                MeshRenderer[] chainParts;
                chainParts = chain.GetComponentsInChildren<MeshRenderer>();
                foreach (var part in chainParts)
                    part.enabled = false;
                Collider[] chainColliders;
                chainColliders = chain.GetComponentsInChildren<Collider>();
                foreach (var part in chainColliders)
                    part.enabled = false;
                
                attacking = false;
            }
            // Each idle frame restores 20 stamina, and the slider clamps the value at its
            // maxValue.
            stamina.value = stamina.value + 20;
            cooldown = cooldown + 1;
        }

        

        // chain growth mechanic
        if (numHits > growLimit && numLinks < maxLinks)
        {
            // numHits must exceed growLimit (51 hits at the default 50) while links are below
            // maxLinks, so growth stops at seven links.
            GrowChain();
            numHits = 0;
        }
        
    }

    // on collision updates
    void OnCollisionEnter(Collision coll)
    {
        // hit by enemy
        if (coll.gameObject.CompareTag("Enemy"))
        {
            numHits++;
            // Damage comes from the colliding enemy's DealDamage, so a SlowStrongEnemy takes 50
            // off health.
            health.value = health.value - coll.gameObject.GetComponent<_EnemyBaseClass>().DealDamage();
            if (health.value <= 0)
            {
                Dead();
            }
        }
    }

    // chain growth
    void GrowChain ()
    {
        // spawn chain cap
        GameObject newChainStep = Instantiate(chainLink, chainTip.position, chainTip.rotation);
        // Parenting the new link under the chain lets the chain-wide renderer and collider toggles
        // include it.
        newChainStep.transform.parent = chain.transform;

        // update joints
        prevJoint.connectedBody = newChainStep.GetComponent<Rigidbody>();

        // update new chain cap position and rotation
        chainTip.localRotation = Quaternion.Euler(chainTip.eulerAngles + new Vector3(90, 0, 0));
        // The tip turns 90 degrees about x and moves 0.875 along local x, so it sits past the
        // inserted link.
        chainTip.localPosition = chainTip.localPosition + new Vector3(.875f, 0, 0);
        // The new link is inserted between the old last joint and chainControl and becomes the
        // last joint, so the next growth attaches after it.
        prevJoint = newChainStep.GetComponent<ConfigurableJoint>();
        prevJoint.connectedBody = chainControl;

        // apply bonus abilities
        chainSpeedLimit = chainSpeedLimit + 2;
        throwSpeed = throwSpeed + 2;
        numLinks = numLinks + 1;
        // Three growths from four to seven links add about 20 special, which WhipController's
        // special drains at one per second over its 20 seconds.
        special.value = special.value + 6.666f;
        stamina.maxValue = stamina.maxValue + 10;
    }

    /// <summary>
    /// Reconnects resetLink straight to chainControl, then walks the detached links and destroys
    /// them until four remain, undoing each link's speed and stamina bonus.
    /// </summary>
    public void ShrinkChain()
    {
        // shroter chain
        Rigidbody nextLink = resetLink.connectedBody;
        // The tip jumps to the first link beyond resetLink.
        chainTip.position = nextLink.transform.position;
        resetLink.connectedBody = chainControl;
        prevJoint = resetLink;

        // strip abilities
        while (numLinks > 4)
        {
            Rigidbody link = nextLink;
            // The next link is read before the current one is destroyed.
            nextLink = nextLink.GetComponent<ConfigurableJoint>().connectedBody;
            Destroy(link.gameObject);
            chainSpeedLimit = chainSpeedLimit - 2;
            throwSpeed = throwSpeed - 2;
            numLinks = numLinks - 1;
            stamina.maxValue = stamina.maxValue - 10;
        }

        // update local rotation
        chainTip.localRotation = Quaternion.Euler(Vector3.zero);

        // reset hits
        numHits = 0;
    }

    public void EnemyKilled(int points)
    {
        // For example, 3 points during the special's multipler of 2 adds 6.
        score = score + (points * multipler);

        scoreUI.text = "" + score;
    }

    private void Dead()
    {
        menu.enabled = true;
        // Disabling this component stops Update, so movement, attacks and growth halt.
        enabled = false;

        MeshRenderer[] playerParts;
        playerParts = GetComponentsInChildren<MeshRenderer>();
        foreach (var part in playerParts)
            part.enabled = false;
    }

    Rigidbody rb;

    // UI
    public Slider stamina;
    public Slider health;
    public Slider special;
    public Text scoreUI;
    int score;
    public Canvas menu;

    // chain mechanics
    public GameObject chainLink;
    public GameObject chain;
    public Rigidbody chainControl;
    public Transform chainTip;
    public ConfigurableJoint resetLink;
    int numHits;
    bool attacking;

    // chain hit charge information
    public float speed = 6f;
    public float throwSpeed = 1;
    public float chainSpeedLimit = 5;
    /// <summary>
    /// Starts at 20, so the first attack waits for one idle frame to push it past 20.
    /// </summary>
    int cooldown = 20;
    public int growLimit = 50;
    /// <summary>
    /// Four is the base link count that ShrinkChain returns to.
    /// </summary>
    public int numLinks = 4;
    private Vector3 chainDir;
    int maxLinks = 7;
    public int multipler = 1;
    /// <summary>
    /// The last joint in the chain, which GrowChain attaches new links to.
    /// </summary>
    public ConfigurableJoint prevJoint;
}
