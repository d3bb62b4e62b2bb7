/*
 * Button handler that stores its Index as GameMgr.Me.SpawnID.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PickClick : MonoBehaviour {
    public int Index;

    public void Pick() {
        GameMgr.Me.SpawnID = Index;
    }

}
