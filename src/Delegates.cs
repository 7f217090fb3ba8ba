// Callbacks of PublishChannelHandler's events.
public delegate void OnLoginProgressCallBack(CCChannelLoginStatus loginStatus, string descrp);
public delegate void OnCaptureScreenEvent(CaptureScreenRequestType requestType);
/// <summary>
/// Pay result fired through FirePayNativeCallBackEvent; ChannelEgame sends PayStatus_PayFail when
/// the product is not among the server's goods.
/// </summary>
public delegate void OnEventPayNativeCallback(CCChannelPayStatus payStatus, string descrp);
public delegate void OnCompleteSendChannelMessage(string sourceGuyId, int code, string descrp);
public delegate void OnLogoutOver();
