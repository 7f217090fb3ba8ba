/*
 * Shows a forced-quit message chosen by iForceHint, adding "(Error:code)" unless ErrorCode is
 * -100. The button then runs the recovery for that hint and destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
//这个是强制退出 的脚本，强制退出可能是关掉登陆失败或者访问服务器失败
public class CSForceQuit : MonoBehaviour {
	
	//提示文本和文本内容
	public Text contentText;
	public AutoLocalizedString[] contents = new AutoLocalizedString[0];
	//失败类型，不同的失败类型采取的措施不同
	public int iForceHint;

	//错误号，不为-100的时候需要显示
	public int ErrorCode;

	public enum ForceQuitType { DataMisMatch, DebtAmount }
	
	void Start () {
		
		//把文本替换成语言文本
		if (ErrorCode != -100)
		{
		    // The clamp maps an out-of-range hint to the nearest entry, so hint 7 with 3 contents
		    // uses index 2. contents needs at least one entry.
		    contentText.text = contents[Mathf.Clamp(iForceHint, 0, contents.Length-1)].LocalizedValue+ "(Error:" + ErrorCode + ")";
		}
		else
		{
			contentText.text = contents[Mathf.Clamp(iForceHint, 0, contents.Length-1)].LocalizedValue;
		}
	}
	
	public void ClickForceQuit() {
		
		//用于描述行动
		//case 0 访问付费查询服务器失败重试 重新登陆
		//case 1 查询付费信息失败，有不明原因的支付，重新登陆
		//case 2 来自bossbonus，访问服务器失败 回到界面
		switch(iForceHint) {
			
			// Hints 0, 1 and 3 clear local channel settings and log in again, hint 2 returns to
			// the menu, and any other value only closes the dialog.
			case 0:
		case 1:
		case 3:
			PublishChannelHandler.Singleton.ClearLocalSettings();
		    CSNinja.singleNinja.DoYixinLogin();
			break;
			
		case 2:
			
			CSBtnManager.singleBtnManager.ClickEndSceneToMenu();
			break;
		}
		
		Destroy(gameObject);
	}
}
