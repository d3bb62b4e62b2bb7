/*
 * Small UI pieces. ItemIcon parents itself under a row root and, when clicked, calls its page's
 * Select with its index. NumShower, BarFiller and ItemPic only hold a text, a fill image or a
 * picture.
 */
using UnityEngine;
using UnityEngine.UI;

public interface IPageSelectIcon {
	void Select(int index);
}

public class ItemIcon : MonoBehaviour {
	public Image Img;
	public Text CountTxt;
	public Text NameTxt;
	public GameObject LockImg;
	public GameObject CostOff;

	public Vector3 Pos { set { transform.localPosition = value; } }
	public float ImageSize { set { Img.transform.localScale = new Vector3(value, value, 1); } }

	public void InitMe(RectTransform root, IPageSelectIcon page, int index, int itemID, bool flag) {
		gameObject.name = "Item" + itemID;
		transform.SetParent(root);
		LockImg.SetActive(flag);
		// The lambda captures the index, so each icon reports its position in the page's list, not
		// the item id.
		GetComponent<Button>().onClick.AddListener(() => page.Select(index));
	}

	public void SetCount(int count) {
		CountTxt.text = count.ToString();
	}

	public void SetName(string name) {
		NameTxt.text = name;
	}

	public void SetCostOff(int index) {
		CostOff.SetActive(true);
	}
}

public class NumShower : MonoBehaviour {
	public Text Num;

	/// <summary>
	/// For example, 3 and 5 show "3/5".
	/// </summary>
	public void SetValue(int v, int max) {
		Num.text = v + "/" + max;
	}

	public void SetNewValue(int v) {
		Num.text = v.ToString();
	}

	public void Clear() {
		Num.text = "";
	}
}

public class BarFiller : MonoBehaviour {
	public Image Bar;

	public void SetTo(float rate) {
		Bar.fillAmount = rate;
	}
}

public class ItemPic : MonoBehaviour {
	public Image Pic;
}
