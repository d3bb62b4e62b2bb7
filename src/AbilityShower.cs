/*
 * Shows a base value and a signed modifier as UI text, counting each from its last settled value
 * toward a new target. InitMe records the reference value that decides the base number's colour,
 * shows the numbers at once, then hands them to SetMe. SetMe restarts a single coroutine that
 * steps both numbers on one shared timer and, when it ends, commits the targets as the new settled
 * values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AbilityShower : MonoBehaviour {

    public Text baseNum;
    /// <summary>
    /// The n fields are the last settled values and the start of each count; the t fields are the
    /// targets. An interrupted count restarts from the n values, not from what was on screen.
    /// </summary>
    int nBaseNum = 0;
    int tBaseNum = 0;
    Vector2 timeNumAni = Vector2.zero;
    Coroutine numAni;

    public Text fixNum;
    int nFixNum = 0;
    int tFixNum = 0;

    int originValue;

    public void InitMe(int num, int fix, float inTime) {
        originValue = num;
        ShowNum(num, fix);
        SetMe(num, fix, inTime);
    }

    public void SetMe(int num, int fix, float inTime) {
        // Unchanged targets return early, so a count already heading there keeps running.
        if (tBaseNum == num && tFixNum == fix)
            return;
        // Stops the running animation, so only one advances the shared timer.
        if (numAni != null)
            StopCoroutine(numAni);
        timeNumAni.x = 0;
        timeNumAni.y = inTime;
        tBaseNum = num;
        tFixNum = fix;
        numAni = StartCoroutine(RefreshNum());
    }

    void ShowNum(int num, int fix) {
        baseNum.text = num.ToString();
        // Colour follows the target, not the shown number: above originValue is green, equal is
        // black, below is red.
        if (tBaseNum > originValue) {
            baseNum.color = GD.GreenText;
        } else if (tBaseNum == originValue) {
            baseNum.color = Color.black;
        } else {
            baseNum.color = GD.RedText;
        }

        // A positive fix gets a "+" prefix; a negative one already carries its minus sign; zero
        // clears the text.
        if (fix > 0) {
            fixNum.text = "+" + fix.ToString();
            fixNum.color = GD.GreenText;
        } else if (fix < 0) {
            fixNum.color = GD.RedText;
            fixNum.text = fix.ToString();
        } else {
            fixNum.text = string.Empty;
        }
    }

    IEnumerator RefreshNum() {
        while (GD.TimePass(ref timeNumAni)) {
            ShowNum(GD.ShowNumAni(nBaseNum, tBaseNum, timeNumAni), GD.ShowNumAni(nFixNum, tFixNum, timeNumAni));
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Snaps to the exact targets after the timed steps.
        ShowNum(tBaseNum, tFixNum);
        nBaseNum = tBaseNum;
        nFixNum = tFixNum;
    }
}
