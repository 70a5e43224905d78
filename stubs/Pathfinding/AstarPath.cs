// Stands in for the A* Pathfinding Project (AstarPath, its scene object that answers path
// requests). No navigation mesh comes with the game here, so every path is the straight line from
// its start to its end. The object is made on first use and kept across level loads; it answers
// each request on the next frame, as the real one answers them apart from the caller.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    private static AstarPath instance;

    private readonly List<Path> queue = new List<Path>();
    private readonly List<Path> answering = new List<Path>();

    public static AstarPath active
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("AstarPath");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AstarPath>();
            }
            return instance;
        }
    }

    internal void Enqueue(Path path)
    {
        queue.Add(path);
    }

    private void Update()
    {
        answering.Clear();
        answering.AddRange(queue);
        queue.Clear();
        foreach (Path path in answering)
        {
            path.vectorPath = new List<Vector3> { path.startPoint, path.endPoint };
            path.error = false;
            path.Complete();
        }
    }
}
