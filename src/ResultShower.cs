/*
 * Reveals one result row: the background fills first, then the label, then the number is set once.
 * ShowMe is a coroutine that the caller must start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ResultShower : MonoBehaviour {
    public Image Bk;
    public Image ItemTxt;
    public NumShower num;

    Vector2 timeShow = Vector2.zero;
    bool flagAni = false;

    public IEnumerator ShowMe(int value, float delay) {
        // A negative start time holds the delay. With delay 0.3, x starts at -0.3, nothing fills
        // until x passes 0, and the loop stops at 0.5, about 0.8 s in all.
        timeShow.x = -delay;
        timeShow.y = 0.5f;
        ItemTxt.fillAmount = 0;
        Bk.fillAmount = 0;
        num.Clear();
        flagAni = true;
        while (timeShow.x < timeShow.y) {
            timeShow.x += Time.deltaTime;
            if (timeShow.x > 0 && timeShow.x < 0.2f) {
                Bk.fillAmount = GD.GetInterRate(timeShow.x, 0.2f, 0);
            }
            if (timeShow.x > 0.1f && timeShow.x < 0.2f) {
                ItemTxt.fillAmount = GD.GetInterRate(timeShow.x - 0.1f, 0.1f, 0);
            }
            // The ramps stop before 0.2, so this snaps both fills to full. flagAni makes
            // SetNewValue run only once.
            if (timeShow.x > 0.2f && flagAni == true) {
                Bk.fillAmount = 1;
                ItemTxt.fillAmount = 1;
                num.SetNewValue(value);
                flagAni = false;
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

}
