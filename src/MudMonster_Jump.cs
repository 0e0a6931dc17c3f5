/*
 * Caches the Rigidbody2D, transform and a snapshot of the player's position each time the jump
 * state starts.
 */
using UnityEngine;

public class MudMonster_Jump : StateMachineBehaviour
{
    Vector2 jumpPos;
    Vector2 player;
    Transform mudPos;
    Rigidbody2D rb;
    public float jumpDistance = 6f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        rb = animator.GetComponent<Rigidbody2D>();
        // Vector2 is a value type, so this stays the entry position and does not follow the
        // player.
        player = GameObject.Find("Player").transform.GetChild(0).position;
        mudPos = animator.GetComponent<Transform>();
    }
}
