/*
 * Generates random activation codes in bulk, then writes them to a local text file or sends them
 * to the server with a reward id and expiry date. A generate click clears codeList and starts one
 * coroutine per requested code, and each coroutine appends one code. Update polls codeList against
 * currentCount; once enough codes exist it sets isGenerateComplete, re-enables the buttons and
 * hides the loading mask. Saving and cloud upload both read codeList, which is why their buttons
 * start disabled until that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CodePanel : MonoBehaviour {
	private UIButton generateBtn ;
	private UIButton saveBtn ;
	private UIButton saveCloudBtn ;
	private UIButton clearCloudBtn ;
	private UIButton clearMsgBtn ;
	private UIButton quitBtn ;
	
	private UIInput codeNumInput;
	private UIInput codeNameInput;
	private UIInput awardIdInput;

	private UIInput validityInput;
	private UIInput yearInput;
	private UIInput monthInput;
	private UIInput dayInput;
	private UIInput clearIdInput;
	private UIInput codeLenghtInput;
	private UILabel msgLabel;
	private UITextList msgTextList;

	//激活码记录文件存储路径
	private string dataPath;
	private int currentCount;

	/// <summary>
	/// Set false when generation starts and true once Update has reported completion, so the
	/// completion block runs once per generate click.
	/// </summary>
	private bool isGenerateComplete;

	public List<string> codeList = new List<string>();

	void Awake(){
		generateBtn = transform.Find ("Info/generateBtn").GetComponent<UIButton>();
		saveBtn = transform.Find ("Info/saveBtn").GetComponent<UIButton>();
		saveCloudBtn = transform.Find ("Info/saveCloudBtn").GetComponent<UIButton>();
		clearCloudBtn = transform.Find ("Info/clearCloudBtn").GetComponent<UIButton>();
		clearMsgBtn = transform.Find ("Info/clearMsgBtn").GetComponent<UIButton>();
		quitBtn = transform.Find ("Info/quitBtn").GetComponent<UIButton>();

		codeNumInput = transform.Find ("Info/codeNumInput").GetComponent<UIInput> ();
		codeNameInput = transform.Find ("Info/codeNameInput").GetComponent<UIInput> ();
		awardIdInput = transform.Find ("Info/awardIdInput").GetComponent<UIInput> ();
		validityInput = transform.Find ("Info/validityInput").GetComponent<UIInput> ();
		yearInput = transform.Find ("Info/yearInput").GetComponent<UIInput> ();
		monthInput = transform.Find ("Info/monthInput").GetComponent<UIInput> ();
		dayInput = transform.Find ("Info/dayInput").GetComponent<UIInput> ();
		clearIdInput = transform.Find ("Info/clearIdInput").GetComponent<UIInput> ();
		codeLenghtInput = transform.Find ("Info/codeLenghtInput").GetComponent<UIInput> ();
		msgTextList = transform.Find ("Info/msgWin/NoticeArea").GetComponent<UITextList> ();

		// NGUI binds these handlers by method name string, so renaming any On...Click method needs
		// the matching string changed as well.
		EventDelegate del = new EventDelegate (this, "OnGenerateBtnClick");
		generateBtn.onClick.Add (del);

		EventDelegate del1 = new EventDelegate (this, "OnSaveBtnClick");
		saveBtn.onClick.Add (del1);
		EventDelegate del2 = new EventDelegate (this, "OnSaveCloudBtnClick");
		saveCloudBtn.onClick.Add (del2);
		EventDelegate del3 = new EventDelegate (this, "OnClearCloudBtnClick");
		clearCloudBtn.onClick.Add (del3);
		EventDelegate del4 = new EventDelegate (this, "OnClearMsgBtnClick");
		clearMsgBtn.onClick.Add (del4);
		EventDelegate del5 = new EventDelegate (this, "OnQuitBtnClick");
		quitBtn.onClick.Add (del5);

		quitBtn.gameObject.SetActive (false);

		//文件路径
		dataPath = AlvadexTool.Util.GetDataPath ();
		// Saving has nothing to work on until a generation finishes; Update turns both buttons
		// back on.
		saveBtn.enabled = false;
		saveCloudBtn.enabled = false;
	
	}

	void Start () {
	}

	void Update () {
		// Completion test: with 10 codes requested, currentCount - 1 is 9, so this fires once
		// codeList holds 9 or more entries. The Count != 0 check keeps it from firing before the
		// first code lands.
		if(!isGenerateComplete && codeList.Count != 0 && codeList.Count >= (currentCount - 1 )){
			Debug.Log("激活码生成完成>> Count: "+codeList.Count);
			ShowMsg("激活码生成完成>> count:"+codeList.Count);
			isGenerateComplete = true;
			saveBtn.enabled = true;
			saveCloudBtn.enabled = true;
			generateBtn.enabled = true;

			if(LoginManager.Instance){
				LoginManager.Instance.HideMask();
			}
		}
	}

	//生成激活码
	void OnGenerateBtnClick(){
		string number = codeNumInput.value.Trim ();
		if(string.IsNullOrEmpty(number)){
			ShowMsg ("数量不能为空！");
			return;
		}
		string codeLenghtStr = codeLenghtInput.value.Trim ();
		if(string.IsNullOrEmpty(codeLenghtStr)){
			ShowMsg ("激活码长度不能为空！");
			return;
		}
	
		ShowMsg ("生成激活码~");
		// int.Parse throws a FormatException on non-numeric text, so input with letters ends the
		// handler here.
		currentCount = int.Parse (number);
		isGenerateComplete = false;
		if(LoginManager.Instance != null){
			LoginManager.Instance.ShowMask(true);
		}

		generateBtn.enabled = false;
		saveBtn.enabled = false;
		saveCloudBtn.enabled = false;

		Debug.Log("OnGenerateBtnClick>>");
		int numCount = int.Parse (number);
		int codeLenght = int.Parse (codeLenghtStr);
		// The list is emptied before the coroutines start, so codes from an earlier run never mix
		// into this one.
		codeList.Clear ();
		for(int i = 0; i < numCount; i++){
			StartCoroutine (GetRandCode(codeLenght));
		}

	}

	IEnumerator GetRandCode(int len){
		// Every coroutine started by one click waits for the end of that frame, so all codes are
		// appended together and Update sees the full list on a later frame.
		yield return new WaitForEndOfFrame ();

		string randCode = AlvadexTool.Rand.GetRandString(len, false);
		codeList.Add(randCode);
		Debug.Log (randCode);
		ShowMsg ("生成激活码： "+randCode);
	}

	void OnSaveBtnClick(){
		saveBtn.enabled = false;

		Debug.Log ("OnSaveBtnClick>>" + codeList.Count);
		string codeNameStr = codeNameInput.value.Trim ();
		DateTime currentTime = System.DateTime.Now;
		// The timestamp runs from the four-digit year down to ten-thousandths of a second, so each
		// save gets a file name like name_ followed by 18 digits and .txt.
		string currentT = string.Format ("{0:yyyyMMddHHmmssffff}",currentTime);
		ShowMsg ("当前时间：" + currentT);
		codeNameStr = codeNameStr + "_" + currentT;

		string fileName = codeNameStr + ".txt";
		Debug.Log ("fileName>> " + fileName);
		ShowMsg ("文件保存路径：" + dataPath + fileName);

			
		foreach (string str in codeList) {
			// WriteFile is called once per code with the same directory and file name.
			AlvadexTool.Util.WriteFile(dataPath,fileName,str);
		}

	}

	void OnSaveCloudBtnClick(){
		Debug.Log ("OnSaveCloudBtnClick");

		//奖品ID
		string idStr = awardIdInput.value.Trim ();
		if(string.IsNullOrEmpty(idStr)){
			Debug.Log ("礼包id不能为空！");
			ShowMsg("礼包id不能为空!");
			return;
		}
		//年份
		string yearStr = yearInput.value.Trim ();
		if(string.IsNullOrEmpty(yearStr)){
			ShowMsg("年份不能为空！");
			return;
		}
		//月份
		string monthStr = monthInput.value.Trim ();
		if(string.IsNullOrEmpty(monthStr)){
			ShowMsg("月份不能为空！");
			return;
		}
		//日期
		string dayStr = dayInput.value.Trim ();
		if(string.IsNullOrEmpty(dayStr)){
			ShowMsg("日期不能为空！");
			return;
		}

		int year = int.Parse (yearStr);
		int month = int.Parse (monthStr);
		int day = int.Parse (dayStr);
		// Expiry is the last second of the chosen day; an out-of-range month or day makes the
		// DateTime constructor throw before anything is sent.
		DateTime endTime = new DateTime (year,month,day,23,59,59);

		ShowMsg ("更新到服务器！");
		saveCloudBtn.enabled = false;
		int awardId = int.Parse (idStr);

		// One request per code; every CodeInfo shares the same reward id, expiry and name, and
		// OnAddCodeInfoComplete logs each reply as it arrives.
		foreach (string str in codeList) {
			CodeInfo info = new CodeInfo();
			info.code = str;
			info.awardId = awardId;
			info.endDate = endTime;
			info.isAwarded = false;
			info.name = codeNameInput.value.Trim();
			Debug.Log ("OnAddCodeInfoCloud>>> " + str+", "+endTime.ToString());
			CodeManager.Instance.AddCodeInfoCloud(info,OnAddCodeInfoComplete);
		}
	}
	void OnAddCodeInfoComplete(CodeInfo info){
		ShowMsg("添加到服务器>>"+info.code+","+info.awardId+", "+info.endDate.ToShortDateString());
	}


	void OnClearCloudBtnClick(){
		string idStr = clearIdInput.value.Trim ();
		if (string.IsNullOrEmpty (idStr)) {
			ShowMsg ("id不能为空！");
			return;
		} 
		int id = int.Parse (idStr);
		ShowMsg ("清除激活码！"+id);
		CodeManager.Instance.ClearCodeInfo(id,OnClearCodeComplete);
		
	}
	void OnClearCodeComplete(string code){
		ShowMsg ("删除激活码："+code);
	}

	void OnClearMsgBtnClick(){
		ClearMsg ();
	}

	//退出
	void OnQuitBtnClick(){
		Application.Quit();
	}

	/// <summary>
	/// Both message helpers skip silently when the notice list was not found in Awake.
	/// </summary>
	void ShowMsg(string msg){
		if (msgTextList != null) {
			msgTextList.Add(msg);
		}
	}

	void ClearMsg(){
		if (msgTextList != null) {
			msgTextList.Clear();
		}
	}
}
