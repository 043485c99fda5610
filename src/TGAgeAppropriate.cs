/*
 * Shows an age-rating text panel and resizes its text box whenever the panel is enabled or given
 * new text: the height becomes the text's preferred height plus 50, and the width stays the same.
 */
using UnityEngine;
using UnityEngine.UI;

public class TGAgeAppropriate : MonoBehaviour {
	public Text m_TxShow;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnEnable()
	{
		UpdateUI();
	}
	
	public void OnClickAge(){
		gameObject.SetActive(true);
	}

	public void OnClickOk(){
		gameObject.SetActive(false);
	}

	public void SetText(string text)
	{
		m_TxShow.text = text;
		UpdateUI();
	}

	//重新调整UI位置
	public void UpdateUI()
	{
		RectTransform itemRec = m_TxShow.GetComponent<RectTransform>();
		// A preferred height of 120 gives a height of 170.
		itemRec.sizeDelta = new Vector2(itemRec.rect.width,m_TxShow.preferredHeight+50);
	}
}
