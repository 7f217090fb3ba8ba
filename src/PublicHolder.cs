/*
 * Holds shared game data and network callback components behind a static Instance set in Awake,
 * and InitHolder prepares them by initializing whichever are assigned, creating a publish channel
 * handler for the configured channel and then starting the system environment, logging an error on
 * failure.
 */
using System.Timers;
using UnityEngine;
using MobileClient;
// 保存游戏的所有全局静态变量，以及与网络交互的数据
public class PublicHolder : MonoBehaviour
{
    public static PublicHolder Instance = null;
    public PublishChannelTypes ChannelTypes = PublishChannelTypes.Channel_Yixin;
    void Awake()
    {
        // Instance stays null until Awake runs, so earlier readers see null.
        PublicHolder.Instance = this;
    }
    // Use this for initialization
    public void InitHolder()
    {
        if (GlobalData != null)
        {
            GlobalData.InitAllMembers();
        }
        if (NetworkCallback != null)
        {
            NetworkCallback.InitAllMembers();
        }
        GameObject go = new GameObject("PublishChannelHandler");
        PublishChannelHanderer = go.AddComponent<PublishChannelHandler>();
        PublishChannelHanderer.ChannelType = ChannelTypes;
        PublishChannelHanderer.InitChannel();

        SystemEnv sysEnv = SystemEnv.GetInstance();
        // The null check comes first, so Init is never called on a missing instance.
        if (sysEnv == null || sysEnv.Init() == false)
        {
            Debug.LogError("init System Env failed");
            return;
        }
    }

    public CSGlobalData GlobalData;
    public CSWordsInNinja WordsInNinja;
    public CSNetWorkCallBack NetworkCallback;   // 只用于和push相关的网络请求相关的serverSeq比较，要不然会包含很多全局变量
    public PublishChannelHandler PublishChannelHanderer;
    //发布渠道处理器
    public bool mIsLoggin = false;
    protected bool mIsReLoggin;
    public bool IsReLoggin
    {
        get { return mIsReLoggin; }
        set { mIsReLoggin = value; }
    }
}
