/*
 * Runs one path search at a time: RequestPath queues a request on the scene's single instance and
 * starts it if the manager is idle. FinishedProcessingPath hands the result to that request's
 * callback, then starts the next one. Awake must run before any request, because RequestPath works
 * through the static instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathRequestManager : MonoBehaviour
{
    Queue<PathRequest> pathRequestQueue = new Queue<PathRequest>();
    PathRequest currentPathRequest;

    /// <summary>
    /// Set in Awake; if several managers exist, the last one to wake receives all requests.
    /// </summary>
    static PathRequestManager instance;
    public Pathfinding pathfinding;
    bool isProcessingPath;

    public int maxX = 0;
    public int maxY = 0;

    public Node[,] sWorld;

    void Awake() {
        instance = this;
        pathfinding = GetComponent<Pathfinding>();
    }

    struct PathRequest {
        public Vector3 pathStart;
        public Vector3 pathEnd;
        public Node[,] smallworld;
        public Vector2i gridSize;
        public Action<Vector3[], bool> callback;

        public  PathRequest(Vector3 _start, Vector3 _end, Node[,] _smallw, Vector2i _grids, Action<Vector3[], bool> _callback) {
            pathStart = _start;
            pathEnd = _end;
            smallworld = _smallw;
            gridSize = _grids;
            callback = _callback;
        }
    }

    public static void RequestPath(Vector3 pathStart, Vector3 pathEnd, Node[,] smallworld, Vector2i gridSize, Action<Vector3[], bool> callback) {
        instance.maxX = gridSize.x;
        instance.maxY = gridSize.y;
        instance.sWorld = smallworld;

        PathRequest newRequest = new PathRequest(pathStart, pathEnd, smallworld, gridSize, callback);
        instance.pathRequestQueue.Enqueue(newRequest);

        instance.TryProcessNext();
    }

    void TryProcessNext()
    {
        if (!isProcessingPath && pathRequestQueue.Count > 0)
        {
            currentPathRequest = pathRequestQueue.Dequeue();
            isProcessingPath = true;
            pathfinding.StartFindPath(currentPathRequest.pathStart, currentPathRequest.pathEnd, currentPathRequest.gridSize.x, currentPathRequest.gridSize.y, currentPathRequest.smallworld);
        }
    }

    /// <summary>
    /// Must be called once for each search started; otherwise isProcessingPath stays true and the
    /// queue stalls.
    /// </summary>
    public void FinishedProcessingPath(Vector3[] path, bool success) { 
        // The callback runs while the flag is still set, so a RequestPath made inside it is only
        // queued and is started by the TryProcessNext below.
        currentPathRequest.callback(path, success);
        isProcessingPath = false;
        TryProcessNext();
    } 
}
