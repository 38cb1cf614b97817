/*
 * Drives one player character. After the battle's StartBattle event it reads that player's stick
 * and slap button each frame and sets the walk animation. FixedUpdate applies velocity unless a
 * slap is in progress. When FinishedSlap tapes a banana in reach, it spends ammo through
 * DecreaseAmmo, and the hole's CheckTape spends it the same way. AmmoUsed tells listeners to
 * redraw. Trigger callbacks track the hole and banana within reach, and touching an AmmoStorage
 * object refills ammo.
 */
using UnityEngine;
using UnityEngine.Events;

public class FlexBoyController : MonoBehaviour
{
    [SerializeField]
    private float speed;
    [SerializeField]
    private int maxAmmos = 5;
    [SerializeField]
    private int playerIndex;
    [SerializeField]
    private KeyCode slapKey;
    private int currentAmmos;
    [HideInInspector]
    public UnityEvent AmmoUsed = new UnityEvent();
    public int PlayerIndex
    {
        get => playerIndex;
    }
    public Vector2 Velocity
    {
        get => rigidBody.velocity;
    }
    public int CurrentAmmos
    {
        get => currentAmmos;
        set => currentAmmos = value;
    }

    [SerializeField]
    private GameObject ShoutBubble;

    protected float horizontal;
    protected float vertical;

    private Vector2 lookDir;
    Animator animator;
    Rigidbody2D rigidBody;
    private bool isSlapping;
    /// <summary>
    /// Input and animation stay off until StartBattle fires. FixedUpdate still runs, but with zero
    /// input it sets zero velocity.
    /// </summary>
    private bool started;

    private JoystickInput joystickInput;

    /// <summary>
    /// Holds only the most recently entered hole or banana; leaving any object with that tag clears
    /// it.
    /// </summary>
    private HoleController holeInSight;
    private BananaBoyController bananaInSight;

    [SerializeField]
    private Animator ammoPopUpAnimator;

    protected virtual void Awake()
    {
        CurrentAmmos = maxAmmos;

        animator = GetComponent<Animator>();
        rigidBody = GetComponent<Rigidbody2D>();
        lookDir = new Vector2(0, -1);
        joystickInput = new JoystickInput(playerIndex);
    }

    void Start()
    {
        BattleController.Instance.StartBattle.AddListener(Started);
    }

    void Started()
    {
        started = true;
        ShoutBubble.SetActive(true);
        AudioManager.PlaySound(SFX.Damage);
    }


    protected virtual void Update()
    {
        if (started)
        {
            GetInput();
            SetMovementAnimation();
        }
    }

    protected virtual void FixedUpdate()
    {
        // If the character is not slapping we can move her
        if (!isSlapping)
        {
            // Each axis is scaled separately: input (0.7, 0.7) with speed 5 gives velocity (3.5,
            // 3.5).
            rigidBody.velocity = horizontal * Vector2.right * speed +
                vertical * Vector2.up * speed;
        }
        else
        {
            rigidBody.velocity = Vector2.zero;
        }
    }

    protected virtual void GetInput()
    {
        float aH = Input.GetAxisRaw(joystickInput.SLH);
        float aV = Input.GetAxisRaw(joystickInput.SLV);

        // isSlapping stays true, holding velocity at zero, until FinishedSlap runs. A slap cannot
        // start with zero ammo.
        if ((Input.GetKeyDown(joystickInput.A) || Input.GetKeyDown(slapKey))
            && !isSlapping && CurrentAmmos > 0)
        {
            animator.SetTrigger("Slap");
            isSlapping = true;
        }

        // Values under 0.2 count as no movement. lookDir below still uses the raw values, so a 0.1
        // push turns the facing.
        horizontal = (Mathf.Abs(aH) >= 0.2) ? aH : 0;
        vertical = (Mathf.Abs(aV) >= 0.2) ? aV : 0;

        if (aH != 0 || aV != 0)
            lookDir = new Vector2(aH, aV);
    }

    private void SetMovementAnimation()
    {
        animator.SetFloat("WalkHorizontal", horizontal);
        animator.SetFloat("WalkVertical", vertical);
    }

    public void FinishedSlap()
    {
        isSlapping = false;

        if (bananaInSight != null && !bananaInSight.IsTaped) // We slap in the correct direction 
        {
            bananaInSight.Taped();
            DecreaseAmmo();
        }

        if (holeInSight == null)
            return;
        holeInSight.CheckTape(true, this);
    }

    /// <summary>
    /// Never goes below zero, and AmmoUsed fires even when ammo was already zero.
    /// </summary>
    public void DecreaseAmmo()
    {
        if (CurrentAmmos > 0)
        {
            CurrentAmmos--;
            if (currentAmmos == 0)
                ammoPopUpAnimator.SetTrigger("OutOfAmmo");
        }
        Debug.LogWarning("Ammos: " + CurrentAmmos);
        AmmoUsed.Invoke();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Hole"))
            holeInSight = collider.GetComponent<HoleController>();

        if (collider.CompareTag("BananaBoy"))
            bananaInSight = collider.GetComponent<BananaBoyController>();
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Hole"))
            holeInSight = null;

        if (collider.CompareTag("BananaBoy"))
            bananaInSight = null;
    }

    void OnCollisionEnter2D(Collision2D collider)
    {
        if (collider.gameObject.CompareTag("AmmoStorage"))
        {
            // Refills only when not full, so touching storage while full plays no sound and fires
            // no event.
            if (currentAmmos != maxAmmos)
            {
                currentAmmos = maxAmmos;
                AudioManager.PlaySound(SFX.Recharge);
                AmmoUsed.Invoke();
                ammoPopUpAnimator.SetTrigger("AmmoTrigger");
            }
        }
    }

    /// <summary>
    /// Last nonzero stick direction, starting as straight down.
    /// </summary>
    public Vector2 GetDirection()
    {
        return lookDir.normalized;
    }
}
