using UnityEngine;

/// <summary>
/// Spawns a single banana boy once timer seconds have passed after the battle's StartBattle event,
/// together with a short-lived spawn effect. It records the spawn point as the creature's initial
/// position, to which it returns.
/// </summary>
public class BananaBoySpawner : MonoBehaviour
{

    [SerializeField]
    private float timer;
    [SerializeField]
    private GameObject bananaBoyPrefab;
    [SerializeField]
    private GameObject spawnParticlePrefab;
    [SerializeField]
    private Transform particlePointer;

    private float currentTime;
    private bool hasStarted;
    private bool hasSpawned;

    // Start is called before the first frame update
    void Start()
    {
        BattleController.Instance.StartBattle.AddListener(() =>
        {
            hasStarted = true;
        });
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasStarted || hasSpawned)
            return;

        currentTime += Time.deltaTime;
        if (currentTime >= timer)
        {
            var bananaBoy = Instantiate(bananaBoyPrefab, transform.position, Quaternion.identity)
                .GetComponent<BananaBoyController>();
            // The particle instance is parented to particlePointer and destroyed after one second.
            Destroy(Instantiate(spawnParticlePrefab, particlePointer)
                , 1);
            bananaBoy.InitialPos = transform.position;

            hasSpawned = true;
        }
    }
}
