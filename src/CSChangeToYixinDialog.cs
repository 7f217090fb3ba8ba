using UnityEngine;

/// <summary>
/// Attaches itself to the main camera at vPosOnCamera. Cancel clears local publish-channel
/// settings, confirm starts the ninja's login call, and both then destroy the dialog.
/// </summary>
public class CSChangeToYixinDialog : MonoBehaviour {
    public Vector3 vPosOnCamera;
	// Use this for initialization
	void Start () {
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;
	}
    /// <summary>
    /// 取消
    /// </summary>
    void ClickTransferCancel()
    {
        PublishChannelHandler.Singleton.ClearLocalSettings();
        Destroy(gameObject);
    }
    /// <summary>
    /// 确定
    /// </summary>
    void ClickTransferSure()
    {
        CSNinja.singleNinja.DoYixinLogin();
        Destroy(gameObject);
    }
}
