/*
 * Replays a recorded path one point per frame, so the attached trail draws the stroke.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackMover : MonoBehaviour {

    public List<Vector3> strokePath = null;
    public TrailRenderer tr = null;
    public Material[] matList;

    Transform tm = null;


    public void InitPath(List<Vector3> path) {
        // Copies the path so that consuming points here leaves the caller's list intact.
        strokePath = new List<Vector3>();
        for (int i = 0; i < path.Count; i++) {
            strokePath.Add(path[i]);
        }
        // Jumps to the first point before removing it, so the trail starts there. The transform is
        // cached in Awake.
        tm.localPosition = strokePath[0];
        strokePath.RemoveAt(0);
        // Random.Range with integers excludes its upper bound, so this picks material 0, 1 or 2.
        tr.material = matList[Random.Range(0, 3)];
    }

    void Awake() {
        tm = transform;
    }

    // Update is called once per frame
    void Update() {
        if (strokePath.Count > 0) {
            tm.localPosition = strokePath[0];
            strokePath.RemoveAt(0);
        }
    }
}
