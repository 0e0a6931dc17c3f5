/*
 * Player combat: sword attacks, blocks and shuriken throws are bound to input actions, and each
 * has its own time cooldown. Update tracks facing from horizontal velocity for throws.
 * takeDamageFromEnemy is the entry point enemies use. It skips damage while the VFX animator is in
 * its Block state and otherwise forwards to PlayerHealth.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerCombat : MonoBehaviour
{

    InputControls controls;

    public Rigidbody2D playerRb;
    public Rigidbody2D shuriken;
    public Animator animator;
    public Animator VFX;
    public Transform playerCenter;
    public LayerMask EnemyLayer;

    PlayerHealth playerHealth;

    public bool facingRight = true;

    public float timeBetweenBlock = 1f;
    float nextBlockTime;

    public float timeBetweenSwordAttacks = 1f;
    float nextSwordAttackTime;
    public float swordAttackRange = 2f;
    public int swordAttackDamage = 50;

    /// <summary>
    /// Not public, so the shuriken cooldown is fixed at 1 second.
    /// </summary>
    float timeBetweenShurikens=1f;
    float nextShurikenTime;
    public float shurikenSpeed = 10f;

    void Awake()
    {
        controls = new InputControls();
        controls.Gameplay.Attack.performed += ctx => AttackSword();
        controls.Gameplay.Block.performed += cty => Block();
        controls.Gameplay.Shuriken.performed += ctx => ThrowShurkien();
    }
    private void OnEnable()
    {
        controls.Gameplay.Enable();
    }
    private void OnDisable()
    {
        controls.Gameplay.Disable();
    }
    void Start()
    {
        playerHealth = GameObject.Find("Player").GetComponent<PlayerHealth>();
    }

    public void takeDamageFromEnemy(int damage)
    {
        // Only state layer 0 of the VFX animator is checked, so a block protects only while that
        // state plays.
        if (!VFX.GetCurrentAnimatorStateInfo(0).IsName("Block"))
        {
            playerHealth.TakeDamage(damage);
        }
        else
        {
            FindObjectOfType<AudioManager>().Play("Block-succes");
        }
    }
    void Update()
    {

        // The ±0.1 dead zone keeps the last facing when the player is standing or nearly still.
        if (playerRb.velocity.x > 0.1f)
        {
            facingRight = true;
        }
        else if(playerRb.velocity.x < -0.1f)
        {
            facingRight = false;
        }
    }

    void Block()
    {
        if (Time.time >= nextBlockTime)
        {
            // With timeBetweenBlock 1, a block at t = 3 allows the next at t ≥ 4; presses in
            // between do nothing.
            nextBlockTime = Time.time + timeBetweenBlock;
            animator.SetTrigger("Block");
            VFX.SetTrigger("BlockEffect");
        }
    }

    void AttackSword()
    {
        if (Time.time >= nextSwordAttackTime)
        {
            nextSwordAttackTime = Time.time + timeBetweenSwordAttacks;
            animator.SetTrigger("Attack");
        }
    }
    public void didAttackHitEvent()
    {
        FindObjectOfType<AudioManager>().Play("Player-sword");
        // Every collider on EnemyLayer in range is checked, so one swing can hit several targets.
        // Tags choose which health component gets the damage.
        Collider2D[] hitPos = Physics2D.OverlapCircleAll(playerCenter.position, swordAttackRange, EnemyLayer);
        foreach (Collider2D hits in hitPos)
        {
            if (hits.CompareTag("Enemy"))
            {
                hits.GetComponent<EnemyHealth>().TakeDamage(swordAttackDamage);
            }
            else if (hits.CompareTag("Boss"))
            {
                hits.GetComponent<BossHealth>().TakeDamage(swordAttackDamage);
            }
        }
    }

    void ThrowShurkien()
    {
        if(Time.time >= nextShurikenTime)
        {
            nextShurikenTime = Time.time + timeBetweenShurikens;
            Rigidbody2D shurikenClone = Instantiate(shuriken, playerCenter.position, Quaternion.Euler(new Vector2(0, 0)));
            if (facingRight)
            {
                // Direction comes from facingRight as last set in Update.
                shurikenClone.velocity = new Vector2(shurikenSpeed, 0);
            }
            else
            {
                shurikenClone.velocity = new Vector2(-shurikenSpeed, 0);
            }
            FindObjectOfType<AudioManager>().Play("Shuriken");
        }

    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(playerCenter.position, swordAttackRange);
    }
}
