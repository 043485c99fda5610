/*
 * Runs the real-name form. OnClickCertification requires a name and an 18-character ID, shows
 * EldaRaSDK's loading mask and calls ANTIRegister. The reply goes to a coroutine that waits two
 * seconds, hides the mask and treats only "true" as success. Success then passes only for user
 * type 0, which disables the button and closes the form a second later. Every other outcome
 * appears through ShowPrompt, which sizes and shifts the prompt box to its text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register 	用户实名注册 
/// 
/// Logout 	退出登录 
///  * [防沉迷]退出登录 
///  
/// GetUserType 	防沉迷功能用户类型 
///  * 获取用户类型 
///  0 IsAdult  成年用户 
///  1 IsTeenager   青少年用户 
///  2 IsChild    儿童用户 
/// 
/// IsRegistered 	防沉迷功能是否注册 
/// * [防沉迷]确定是否已经注册|true or false 
/// </summary>
public class TGAntiaddictionUI : MonoBehaviour {
	public InputField m_InputFieldName;
	public InputField m_InputFieldIDCard;

	public Transform m_Item_Prompt;
	public Button m_Btn_Certification;

	Transform m_ImgPrompt;
	Text m_TxPrompt;
	float itemPromptY;

	/// <summary>
	/// Caches the prompt's children and its starting Y, which ShowPrompt needs, so ShowPrompt must
	/// not run before Start.
	/// </summary>
	void Start () {
		m_ImgPrompt = m_Item_Prompt.Find("Img_Bg");
		m_TxPrompt = m_Item_Prompt.Find("Tx_Show").GetComponent<Text>();
		itemPromptY = m_Item_Prompt.GetComponent<RectTransform>().anchoredPosition3D.y;
	}
	/// <summary>
	/// Each opening clears both fields, hides the prompt and re-enables the button that a success
	/// disables.
	/// </summary>
	void OnEnable () {
		m_Btn_Certification.enabled = true;
		m_Item_Prompt.gameObject.SetActive(false);
		m_InputFieldName.text = "";
		m_InputFieldIDCard.text = "";
	}
	
	void Update () {
	}

	//点击认证按钮
	public void OnClickCertification(){
		string name = m_InputFieldName.text;
		string id = m_InputFieldIDCard.text;
		if(string.IsNullOrEmpty(name)){
			ShowPrompt ("姓名填写错误，请核实后重新认证！");
			return;
		}

		// Only the length is checked, not the characters.
		if(string.IsNullOrEmpty(id) || id.Length != 18){
			ShowPrompt ("身份证填写错误，请核实后重新认证！");
			return;
		}
		
		EldaRaSDK.GetInstance ().UnityLoading (true);
		EldaRaSDK.ANTIRegister(name,id,(string msg)=>{
			StartCoroutine (IERegister(msg));
		});
	}
	
	IEnumerator IERegister(string msg){
		yield return new WaitForSeconds (2);
		EldaRaSDK.GetInstance ().UnityLoading (false);
		TGLog.Log_Antiaddiction(" 注册回调 = "+msg);
		if(!string.IsNullOrEmpty(msg) && msg.Equals("true")){
			LoginSuccess();
		}else{
			LoginFailure(msg);
		}
	}

	//注册成功 判断成年还未成年
	void LoginSuccess(){
		if(EldaRaSDK.ANTIGetUserType () != 0){
			ShowPrompt("未满18周岁用户无法进行游戏，请重新认证！");
		}else{
			ShowPrompt("认证成功");
			m_Btn_Certification.enabled = false;
			StartCoroutine(IECloseUI());
		}
	}
	IEnumerator IECloseUI(){
		yield return new WaitForSeconds (1);
		this.gameObject.SetActive(false);
	}

	//注册失败
	void LoginFailure(string msg){
		ShowPrompt(msg);
	}

	//本地展示弹窗
	public void ShowPrompt(string text)
	{
		m_Item_Prompt.gameObject.SetActive(true);
		m_TxPrompt.text = text;

		//动态设置大小
		RectTransform imgBGRec = m_ImgPrompt.GetComponent<RectTransform>();
		imgBGRec.sizeDelta = new Vector2(imgBGRec.rect.width,m_TxPrompt.preferredHeight+50);

		RectTransform itemPromptRec = m_Item_Prompt.GetComponent<RectTransform>();
		float y = itemPromptY;
		// Boxes taller than 113 move down by half the excess. A preferred height of 100 gives 150,
		// so y becomes itemPromptY minus 18.5.
		if(imgBGRec.rect.height > 113){
			y = itemPromptY - (imgBGRec.rect.height - 113)/2;
		}
		itemPromptRec.anchoredPosition3D = new Vector3(itemPromptRec.anchoredPosition3D.x, y, itemPromptRec.anchoredPosition3D.z);
	}
}
