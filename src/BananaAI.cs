/*
 * Follows an A* Pathfinding path for its object. StartPathTowards asks the Seeker for a path, and
 * OnPathComplete installs it and resets progress. GetDirection advances through waypoints and
 * returns a unit vector toward the current one. When the last waypoint comes within range,
 * pathReached fires once and directions stay zero until a new path arrives.
 */
using UnityEngine;
using UnityEngine.Events;
using Pathfinding;


public class BananaAI : MonoBehaviour
{

    public Path path;
    [SerializeField]
    protected float _nextWaypointDistance = .5f;
    /// <summary>
    /// Index into path.vectorPath; it is reset to 0 for each successful path.
    /// </summary>
    private int _currentWaypoint = 0;
    private bool _reachedEndOfPath = false;
    protected Vector3 _currentTarget;
    public UnityEvent pathReached = new UnityEvent();
    private Seeker _seeker;

    protected virtual void Awake()
    {
        _seeker = GetComponent<Seeker>();
    }

    public virtual void StartPathTowards(Vector3 targetPosition)
    {
        _currentTarget = targetPosition;
        // The old path must not reach its end while the new one is computed.
        _reachedEndOfPath = true;
        _seeker.StartPath(transform.position, targetPosition, OnPathComplete);
    }

    protected virtual void OnDisable()
    {
        _seeker.pathCallback -= OnPathComplete;
    }

    public virtual Vector3 GetDirection()
    {
        if (path == null)
            return Vector3.zero;

        // Skips every waypoint already within _nextWaypointDistance, so several close waypoints
        // can be passed in a single call.
        while (true)
        {
            float dist = Vector3.Distance(transform.position, path.vectorPath[_currentWaypoint]);
            if (dist < _nextWaypointDistance && !_reachedEndOfPath)
            {
                if (_currentWaypoint + 1 < path.vectorPath.Count)
                    _currentWaypoint++;
                else
                {
                    _reachedEndOfPath = true;
                    pathReached.Invoke();
                    break;
                }
            }
            else
            {
                break;
            }
        }
        // Covers both reaching the end just now and a path that ended earlier or is still being
        // replaced.
        if (_reachedEndOfPath)
            return Vector3.zero;
        return (path.vectorPath[_currentWaypoint] - transform.position).normalized;
    }

    /// <summary>
    /// Failed paths are ignored and the previous path stays, already ended.
    /// </summary>
    public void OnPathComplete(Path p)
    {
        if (!p.error)
        {
            path = p;
            _reachedEndOfPath = false;
            _currentWaypoint = 0;
        }
    }
}
