/*
 * When the battle starts, waits timeToLeak seconds and then starts every child hole leaking.
 * Meanwhile the barrel plays a tremble animation that speeds up toward the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Barrel : MonoBehaviour
{
    public float timeToLeak;
    private List<HoleController> holes;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
        holes = GetComponentsInChildren<HoleController>().ToList();
        BattleController.Instance.StartBattle.AddListener(Started);

    }

    void Started()
    {
        if (timeToLeak > 0)
            StartCoroutine(Tremble(timeToLeak));
        Invoke("Leak", timeToLeak);
    }

    void Leak()
    {
        foreach (HoleController hole in holes)
        {
            hole.StartLeak();
        }
    }

    IEnumerator Tremble(float timeToLeak)
    {
        animator.SetBool("Tremble", true);

        float initialSpeed = 4, finalSpeed = 10;
        float initialTime = Time.time;

        while (Time.time < initialTime + timeToLeak)
        {
            // Speed follows a cubic ease from 4 to 10 and is refreshed every 0.1 s. Halfway
            // through, it is 4 + 6 * 0.125 = 4.75.
            animator.speed = initialSpeed + (finalSpeed - initialSpeed) * Mathf.Pow((Time.time - initialTime) / timeToLeak, 3);
            yield return new WaitForSeconds(.1f);
        }
        animator.SetBool("Tremble", false);
    }
}
