/*
 * Swaps a tab button's sprite: states[0] when shown, states[1] when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabBtn : MonoBehaviour {

    public Image btnImage;
    public Sprite[] states;

    public void ShowTab() {
        btnImage.sprite = states[0];
    }

    public void CloseTab() {
        btnImage.sprite = states[1];
    }
}
