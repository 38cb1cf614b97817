/*
 * Shares the scene's holes among all banana boys. Awake maps every object tagged Hole to whether a
 * creature has claimed it. GetTarget picks a random unclaimed taped hole and marks it claimed, and
 * Release clears the claim, so a caller must release any hole it stops targeting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// singleton class that decides enemies target
public class BananaDirector : MonoBehaviour
{
    Dictionary<HoleController, bool> holes = new Dictionary<HoleController, bool>();
    private static BananaDirector instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        List<HoleController> holes = GameObject.FindGameObjectsWithTag("Hole")
            .Select(obj => obj.GetComponent<HoleController>()).ToList();
        foreach (HoleController bananaHole in holes)
        {
            this.holes.Add(bananaHole, false);
        }

    }

    public static HoleController GetTarget()
    {
        // IsTaped is false before a hole starts leaking, so no target is available before the
        // battle begins.
        List<HoleController> holes = instance.holes.Where(h => !h.Value && h.Key.IsTaped()).Select(h => h.Key).ToList(); // Get our the holes taped
        if (holes.Count == 0)
            return null;
        HoleController hole = holes[Random.Range(0, holes.Count)];
        instance.holes[hole] = true;

        return hole;
    }

    public static void Release(HoleController hole)
    {
        instance.holes[hole] = false;
    }

}
