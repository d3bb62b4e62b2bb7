// Stands in for the payment SDK: every pay answers unpaid, unless a test sets AnswerPaid for the next pay.
using System.Collections;
using UnityEngine;

public class IPASdkRequst
{
	static IPASdkRequst me = new IPASdkRequst();
	public bool AnswerPaid;

	public static IPASdkRequst getInstance()
	{
		return me;
	}

	public void pay(int index)
	{
		bool paid = AnswerPaid;
		AnswerPaid = false;
		UiMgr.Me.StartCoroutine(Answer(paid));
	}

	IEnumerator Answer(bool paid)
	{
		yield return new WaitForSeconds(0.5f);
		EventManager.dispatchEvent(paid ? "PACK_PAY_RESULT" : "PACK_PAY_FIAL");
	}
}
