// Stand-in for the packages that the game's scripts call beside the engine, not the packages
// themselves: UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems, TextMeshPro (TMPro) and
// the A* pathfinding package's Seeker, which plans a straight path on an open floor.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        Action listeners;
        public void AddListener(Action listener) => listeners += listener;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        Action<T0> listeners;
        public void AddListener(Action<T0> listener) => listeners += listener;
        public void Invoke(T0 argument) => listeners?.Invoke(argument);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
    }
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath;
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        public OnPathDelegate pathCallback;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path { vectorPath = new List<Vector3> { start, end } };
            (callback ?? pathCallback)?.Invoke(path);
            return path;
        }
    }
}
