/*
 * Holds one social contact's data: id, name, score, in-game and invited flags, icon URL and
 * profile texture, and raises an event when the texture is set.
 */
using UnityEngine;

public class CSSocialGuyInfo {
	
	protected string mName = string.Empty;
	protected string mID = string.Empty;
	
	protected Texture2D mProfileTex;
	
	protected float mScore;
	
	protected bool mIsInGame;
	
	protected string mIconUrl = string.Empty;
	
	protected bool mIsGetIcon = false;

	protected bool mIsInvited = false;

	private bool mRetrived = false;

	public delegate void EventOnIconRetrived(Texture2D icon);
	

	public event EventOnIconRetrived OnIconRetrived;

	

	public CSSocialGuyInfo()
	{
		
	}

	public CSSocialGuyInfo(string id, string name)
	{
		mID = id;
		mName = name;
	}
	
	public string Name
	{
		get { return mName; }
		set { mName = value; }
	}

	public  string ID
	{
		get { return mID; }
		set { mID = value; }
	}

	public Texture2D ProfileTex
	{
		get { return mProfileTex; }
		set {
			// Setting any value, even null, marks the icon as fetched and raises OnIconRetrived
			// with that value; handlers run synchronously inside the setter.
			mProfileTex = value;
			mIsGetIcon = true;
			if(OnIconRetrived!=null) {
				OnIconRetrived(mProfileTex);
			}
			}
	}
	
	public float Score
	{
		get { return mScore; }
		set { mScore = value; }
	}

	public bool IsInGame
	{
		get { return mIsInGame; }
		set { mIsInGame = value; }
	}
	
	public string IconUrl
	{
		get { return mIconUrl; }
		set { mIconUrl = value; }
	}
	
	public bool IsGetIcon
	{
		get { return mIsGetIcon; }
		set {mIsGetIcon = value;}
	}

	public bool IsInvited
	{
		get { return mIsInvited; }
		set {mIsInvited = value;}
	}

	public bool Retrived
	{
		get { return mRetrived; }
		set {mRetrived = value;}
	}
}
