/*
 * Fires the Animator's FishAnim trigger each time accumulated frame time reaches the serialized
 * interval, then restarts counting.
 */
using UnityEngine;

public class SubmarineBackgroundComponent : MonoBehaviour
{
    [SerializeField]
    private float triggerEverySeconds = 2f;

    private float currSeconds;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void Update()
    {
        currSeconds += Time.deltaTime;
        if(currSeconds >= triggerEverySeconds) {
            // Overshoot is discarded: reaching 2.03s restarts from zero, not 0.03s.
            currSeconds = 0;
            animator.SetTrigger("FishAnim");
        }
    }
}
