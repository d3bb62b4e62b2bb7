/*
 * A sign-in reward cell. It spawns an ItemIcon inside itself and shows a check mark, either
 * directly through FlagCheck or with a short scale-in through ShowCheckAni.
 */
using System.Collections;
using UnityEngine;

public class SigninItemIcon : MonoBehaviour, IPageSelectIcon {

    private ItemIcon icon;
    private RectTransform rttm;
    public GameObject check;
    public Transform checkTm;
    Vector2 timeCheckShow = Vector2.zero;

    public void InitMe(int index, int itemID, int itemCount) {
        rttm = gameObject.GetComponent<RectTransform>();
        icon = Instantiate(ResPool.Me.ItemIconObj).GetComponent<ItemIcon>();
        icon.InitMe(rttm, this, index, itemID, false);
        icon.SetCount(itemCount);
        icon.ImageSize = 0.9f;
        icon.Pos = Vector3.zero;
        // Keeps the check mark above the icon that was just spawned.
        checkTm.SetAsLastSibling();
    }

    /// <summary>
    /// Left empty; it only fulfils IPageSelectIcon, since these cells take no selection.
    /// </summary>
    public void Select(int index) {
    }

    public bool FlagCheck {
        set {
            check.SetActive(value);
        }
    }

    public void ShowCheckAni() {
        timeCheckShow.x = 0;
        timeCheckShow.y = 0.35f;
        check.SetActive(true);
        StartCoroutine(CheckShow());
    }

    IEnumerator CheckShow() {
        while (timeCheckShow.x < timeCheckShow.y) {
            timeCheckShow.x += Time.deltaTime;
            // Each frame the scale comes from GD.GetInterRate over the 0.35 s timer, then it is
            // snapped to 1 when the loop ends.
            float size = GD.GetInterRate(timeCheckShow, 1);
            checkTm.localScale = new Vector3(size, size, 1);
            yield return null;
        }
        checkTm.localScale = Vector3.one;
    }
}
