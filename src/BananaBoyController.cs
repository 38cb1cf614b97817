using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BananaBoyController : MonoBehaviour
{

    public float speed = 2f;
    [System.NonSerialized] public bool hasReachedInitialPos;
    [System.NonSerialized] public int currWaypoint;

    private bool taped = false;
    public bool IsTaped => taped;



    Animator animator;
    private BananaAI enemyAI;
    protected float horizontal;
    protected float vertical;

    private HoleController currentTarget;
    [SerializeField] private Animator tapedAnimator;
    private Vector3 initialPos;
    public Vector3 InitialPos
    {
        get => initialPos;
        set => initialPos = value;
    }
    private bool isCurrentTargetInitialPos;

    void Start()
    {
        animator = GetComponent<Animator>();
        enemyAI = GetComponent<BananaAI>();

        if (enemyAI != null)
            enemyAI.pathReached.AddListener(Stop);

        horizontal = 0;
        vertical = 0;

        SetMovementAnimation();

        StartCoroutine(GetTarget()); // Start finding target
    }

    /// <summary>
    /// Polls the director every 0.2 seconds until a taped hole is free to claim or this creature is
    /// taped.
    /// </summary>
    IEnumerator GetTarget()
    {
        while (currentTarget == null && !taped) // While we don't have a current target, get one
        {
            currentTarget = BananaDirector.GetTarget(); // Ask for a target
            if (currentTarget != null) // If we could retrieve one
            {
                isCurrentTargetInitialPos = false; // After we leak, we will come back to initial pos
                // Start path finding towards that target
                enemyAI.StartPathTowards(currentTarget.transform.position);
            }
            else // else, just wait :)
                yield return new WaitForSeconds(.2f);
        }
    }

    void Update()
    {
        if (taped)
            return;

        // Moves while chasing a hole or while walking back to the initial position.
        if (currentTarget != null || isCurrentTargetInitialPos) // If we have a target or its goint back to initial pos
            Move(); // Move towards
    }

    protected void SetMovementAnimation()
    {
        if (animator != null)
        {
            float x = 0, y = 0;
            // Only the dominant axis is sent to the animator so a diagonal shows one walk
            // direction; ties go to horizontal.
            if (Mathf.Abs(horizontal) >= Mathf.Abs(vertical))
                x = horizontal;
            else
                y = vertical;
            animator.SetFloat("WalkHorizontal", x);
            animator.SetFloat("WalkVertical", y);
        }
    }

    public virtual void Move()
    {
        var direction = enemyAI.GetDirection();
        // A zero direction means no path yet or the path is finished, so the animation values are
        // left unchanged.
        if (direction == Vector3.zero) return;
        vertical = direction.y;
        horizontal = direction.x;
        SetMovementAnimation();
        transform.position += direction * speed * Time.deltaTime;

    }

    public Vector2 GetDirection()
    {
        return new Vector2(horizontal, vertical).normalized;
    }

    /// <summary>
    /// Repeated slaps are ignored; the claimed hole is released so another creature can target it,
    /// and the collider is disabled so players stop detecting it.
    /// </summary>
    public void Taped()
    {
        if (taped)
            return;

        AudioManager.PlaySound(SFX.MobSlap);

        if (currentTarget != null)
            BananaDirector.Release(currentTarget); // Ask the director we stopped targeting that hole
        taped = true;
        GetComponent<Collider2D>().enabled = false;
        animator.SetFloat("WalkHorizontal", 0);
        animator.SetFloat("WalkVertical", 0);
        animator.SetTrigger("Taped");
        tapedAnimator.SetBool("Taped", true);
    }

    public void SetDirection(Vector2 watchDirection)
    {
        // Dividing by 9 keeps the animator values small for a facing-only pose.
        horizontal = watchDirection.x / 9;
        vertical = watchDirection.y / 9;

        SetMovementAnimation();
    }

    /// <summary>
    /// Runs on pathReached; arriving at a hole untapes it and sends the creature back to its
    /// initial position, while arriving at the initial position looks for a new hole.
    /// </summary>
    void Stop() // Called when we arrive to the target
    {
        if (isCurrentTargetInitialPos) // If we was looking for initial position
        {
            isCurrentTargetInitialPos = false;
            StartCoroutine(GetTarget()); // Just keep moving (aka get another target)
        }
        else // We arrived to target
        {
            // We start leaking
            currentTarget.Tape(false);
            AudioManager.PlaySound(SFX.TapeTear);
            BananaDirector.Release(currentTarget);
            currentTarget = null;

            // Go to initial position
            isCurrentTargetInitialPos = true;
            enemyAI.StartPathTowards(initialPos);
            // The coroutine may claim a new hole while the return trip is in progress; a new path
            // then replaces the return path.
            StartCoroutine(GetTarget());
        }

        // Stop from playing run animation
        animator.SetFloat("WalkHorizontal", 0);
        animator.SetFloat("WalkVertical", 0);
    }
}
