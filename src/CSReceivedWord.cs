/*
 * Floating text message that reparents itself to the alternate canvas when enabled, shows the
 * trimmed text, then fades out and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CSReceivedWord : MonoBehaviour
{
    public Text messageText;
    public CanvasGroup fader;

    private bool isCheckScale;
    private float checkTime;

    void OnEnable()
    {
        transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
        transform.localPosition = new Vector3(0f, 0f, 0f);
        transform.localScale = Vector3.one;
        RectTransform rtReparent = GetComponent<RectTransform>();
        rtReparent.anchoredPosition = Vector3.zero;
        rtReparent.offsetMin = new Vector2(0f, 0.8f);
        rtReparent.offsetMax = new Vector2(1f, 0.8f);
        // After the offsets are set, the height is fixed at 45 units.
        rtReparent.SetHeight(45f);
    }

    public void ShowReceivedWord(string message, float showTime = 2f)
    {
        message = message.Trim();
        int _lengthOfMessage = message.Length;
        messageText.text = message;

        isCheckScale = true;
        checkTime = Time.realtimeSinceStartup;
        
        fader.alpha = 1f;
        Hashtable _hashObj = new Hashtable();
        _hashObj.Add("from", 1);
        _hashObj.Add("to", 0);
        // Half the time fully visible, half fading: with the default 2 seconds, alpha stays 1 for
        // 1 second and then tweens to 0 over 1 second. iTween calls _Tween_OnUpdate and
        // _Tween_OnComplete by name, so renaming either breaks the fade.
        _hashObj.Add("time", showTime * 0.5f);
        _hashObj.Add("delay", showTime * 0.5f);
        _hashObj.Add("onupdatetarget", this.gameObject);
        _hashObj.Add("onupdate", "_Tween_OnUpdate");
        _hashObj.Add("oncompletetarget", this.gameObject);
        _hashObj.Add("oncomplete", "_Tween_OnComplete");
        iTween.ValueTo(gameObject, _hashObj);
    }

    void _Tween_OnUpdate(float alpha)
    {
        fader.alpha = alpha;
    }

    void _Tween_OnComplete()
    {
        Destroy(gameObject);
    }
}
