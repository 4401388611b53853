/*
 * While active and showing non-empty text, sets this background's height to its first child's
 * height plus 40; Start caches `rt` for UpdateNow.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBGController : MonoBehaviour {

	public RectTransform rt;
	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}

	public void UpdateNow() {
		if(this.gameObject.activeSelf && transform.GetChild(0).GetComponent<Text>().text != string.Empty)
			rt.sizeDelta = new Vector2(0,40+transform.GetChild(0).GetComponent<RectTransform>().rect.height);
	}
}
