// Stand-in for the A* Pathfinding Project (Pathfinding: Seeker, Path, OnPathDelegate), written from its callers in
// src/; not the vendor's code. It searches as on an open graph: the path is the straight line from start to end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public bool error;
    }

    public class Seeker : MonoBehaviour
    {
        // The search ends within StartPath, so none is ever under way between calls.
        public bool IsDone() => true;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path { vectorPath = { start, end } };
            callback?.Invoke(path);
            return path;
        }
    }
}
