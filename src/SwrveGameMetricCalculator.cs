/*
 * Tracks per-stage play time and stage count for one session and sends gameplay, item, store,
 * currency and error events to the Swrve SDK reached through SwrveComponent.Instance. A single
 * instance lives on a GameObject that survives scene loads; Instance creates it on demand, and
 * Start removes extra copies. StartSession resets the timer and stage, Update adds frame time
 * while a session runs, and StageComplete reads and advances them. Static fields hold a ping start
 * time and server text for building error reports.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keeps track of the session durations
/// </summary>
public class SwrveGameMetricCalculator : MonoBehaviour 
{
	private static SwrveGameMetricCalculator _instance=null;
	/// <summary>
	/// Lazily creates a named GameObject with this component, so the first access always yields an
	/// instance even if none was placed in a scene.
	/// </summary>
	public static SwrveGameMetricCalculator Instance
	{
		get
		{
			if(_instance==null){
				GameObject go=new GameObject();
				go.name="SwrveGameMetricCalculator";
				_instance=go.AddComponent<SwrveGameMetricCalculator>();
			}
			return _instance;
		}
	}
	/// <summary>
	/// Seconds spent on the current stage; reset by StartSession and by each StageComplete.
	/// </summary>
	public float completionTime=0;
	/// <summary>
	/// 1-based number of the stage being played; StageComplete reports it and then increments it.
	/// </summary>
	public int stageProgress=1;
	public bool sessionInProgress=false;
	
	public void StartSession()
	{
		completionTime=0;
		stageProgress=1;
		sessionInProgress=true;
	}
	
	/// <summary>
	/// Stops the timer without clearing it, so completionTime keeps its value until StartSession or
	/// StageComplete resets it.
	/// </summary>
	public void EndSession()
	{
		sessionInProgress=false;
	}
	
	/// <summary>
	/// An instance created through Instance is already registered, so it passes the check and is
	/// kept across scene loads; any other copy removes only its component, not its GameObject.
	/// </summary>
	void Start(){
		if (_instance != null) {
			if (_instance != this) {
				Destroy (this);
				return;
			}
		} else {
			_instance = this;
		}
		DontDestroyOnLoad(this.gameObject);
	}
	
	public static DateTime pingTimePrev;
	public static string serverParameters;
	public static string serverResponse;
	/// <summary>
	/// Marks the start of a server round trip for ServerLatency to measure against.
	/// </summary>
	public static void StartServerLatency()
	{
		pingTimePrev=System.DateTime.Now;
	}
	/// <summary>
	/// Whole milliseconds since StartServerLatency, as a string; 1.8 ms elapsed gives "1". Without
	/// a prior StartServerLatency call, time is measured from DateTime's default value.
	/// </summary>
	public static string ServerLatency()
	{
		System.DateTime tst=System.DateTime.Now;
		return ((long)tst.Subtract(pingTimePrev).TotalMilliseconds).ToString();
	}

	/// <summary>
	/// Hands back the finished stage and its time, then starts timing the next stage; after
	/// StartSession the first call yields stage 1, the next stage 2.
	/// </summary>
	public void StageComplete(out int stage, out float stageCompletionTime)
	{
		stage = stageProgress;
		stageCompletionTime = completionTime;
		completionTime = 0;
		stageProgress++;
	}
	
	void Update ()
	{
		if (sessionInProgress)
			completionTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Amounts that fail to parse count as 0, so with old "abc" and new "25" the reported gain is
	/// 25.
	/// </summary>
	public void CurrencyGivenEvent(string givenCurrency, string oldAmount, string newAmount)
	{
		ulong pOldAmount=0;
		ulong pNewAmount=0;
		ulong.TryParse(oldAmount,out pOldAmount);
		ulong.TryParse(newAmount,out pNewAmount);
		ulong delta = pNewAmount - pOldAmount;
		// Only a gain is reported: old 10 and new 25 sends 15, while an equal or smaller new
		// amount sends nothing.
		if(pNewAmount > pOldAmount)
			SwrveComponent.Instance.SDK.CurrencyGiven(givenCurrency, (float)delta);
	}
	public void CurrencyGivenEvent(string givenCurrency, ulong oldAmount, string newAmount)
	{
		ulong pNewAmount=0;
		ulong.TryParse(newAmount,out pNewAmount);
		ulong delta = pNewAmount - oldAmount;
		if(pNewAmount > oldAmount)
			SwrveComponent.Instance.SDK.CurrencyGiven(givenCurrency, (float)delta);
	}
	public void CurrencyGivenEvent(string givenCurrency, ulong oldAmount, ulong newAmount)
	{
		ulong delta = newAmount - oldAmount;
		if(newAmount > oldAmount)
			SwrveComponent.Instance.SDK.CurrencyGiven(givenCurrency, (float)delta);
	}
	public void PurchaseItem(string item, string currencyType, int quantity, int cost)
    {
		// The SDK call takes cost before quantity, the reverse of this method's parameters.
		SwrveComponent.Instance.SDK.Purchase(item, currencyType, cost, quantity);
    }
    public void PurchaseItem(string item, string currencyType, int quantity, string intCost)
    {
		int pIntCost=0;
		// A cost string that does not parse is sent as a cost of 0.
		int.TryParse(intCost,out pIntCost);
		SwrveComponent.Instance.SDK.Purchase(item, currencyType, pIntCost, quantity);
    }
	public void RoadblockedPurchase(string currencyType)
	{
		
        // The event name and the event_subtype value both carry the currency type, so each
        // currency gets its own roadblock event.
        Dictionary<string, string> parameters =
                new Dictionary<string, string>()
            {
                {"event", "gameplay"},
                {"event_type", "roadblock"},
                {"event_subtype", currencyType},
                {"player_id", PublicHolder.Instance.GlobalData.myId + string.Empty},
            };
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.roadblock."+currencyType,parameters);
	}
	/// <summary>
	/// Optional fields are added only when non-empty, so blank values never appear in the payload;
	/// the event name ends with the subtype.
	/// </summary>
	public void LogErrorEvent(string event_subtype, string last_action_performed, string server_parameters, string server_response, string connection_status, string latency_to_server)
	{
        Dictionary<string, string> parameters =
                new Dictionary<string, string>()
            {
                {"event", "gameplay"},
                {"event_type", "error"},
                {"event_subtype", event_subtype}
            };
		
		if(!string.IsNullOrEmpty(last_action_performed))
			parameters.Add("last_action_performed",last_action_performed);
		if(!string.IsNullOrEmpty(server_parameters))
			parameters.Add("server_parameters",server_parameters);
		if(!string.IsNullOrEmpty(server_response))
			parameters.Add("server_response",server_response);
		if(!string.IsNullOrEmpty(connection_status))
			parameters.Add("connection_status",connection_status);
		if(!string.IsNullOrEmpty(latency_to_server))
			parameters.Add("latency_to_server",latency_to_server);
		
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.error." + parameters["event_subtype"], parameters);
	}
	/// <summary>
	/// Same as the six-argument overload, plus an optional error_code field.
	/// </summary>
	public void LogErrorEvent(string event_subtype, string last_action_performed, string server_parameters, string server_response, string connection_status, string latency_to_server, string error_code)
	{
        Dictionary<string, string> parameters =
                new Dictionary<string, string>()
            {
                {"event", "gameplay"},
                {"event_type", "error"},
                {"event_subtype", event_subtype}
            };
		
		if(!string.IsNullOrEmpty(last_action_performed))
			parameters.Add("last_action_performed",last_action_performed);
		if(!string.IsNullOrEmpty(server_parameters))
			parameters.Add("server_parameters",server_parameters);
		if(!string.IsNullOrEmpty(server_response))
			parameters.Add("server_response",server_response);
		if(!string.IsNullOrEmpty(connection_status))
			parameters.Add("connection_status",connection_status);
		if(!string.IsNullOrEmpty(latency_to_server))
			parameters.Add("latency_to_server",latency_to_server);
		if(!string.IsNullOrEmpty(error_code))
			parameters.Add("error_code",error_code);
		
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.error." + parameters["event_subtype"], parameters);
		
	}
	
	/// <summary>
	/// A null weapon sends no event; otherwise the event name is built from the weapon's name.
	/// </summary>
	public void UseWeapon(BanWeapon weapon)
	{
		if(weapon != null)
			SwrveComponent.Instance.SDK.NamedEvent("item." + weapon.name + "_used", null);

	}
	/// <summary>
	/// The id is resolved through the data manager, and an id with no item sends no event.
	/// </summary>
	public void UseItem(int id)
	{
		//get ref to wrapper class
		ItemLocalizationWrapper item = BanDataManager.Instance.GetItem(id);
		if(item != null)
			SwrveComponent.Instance.SDK.NamedEvent("item." + item.Name + "_used", null);
	}
	public void EnterStore(string storeName)
	{
		SwrveComponent.Instance.SDK.NamedEvent("monetization.store."+storeName+".enter", null);
	}
	public void ExitStore(string storeName)
	{
		SwrveComponent.Instance.SDK.NamedEvent("monetization.store."+storeName+".exit", null);
	}
	public void StartPurchase(string itemName)
	{
		SwrveComponent.Instance.SDK.NamedEvent("monetization.store.start_purchase."+itemName, null);
	}
	public void CompletePurchase(string itemName)
	{
		SwrveComponent.Instance.SDK.NamedEvent("monetization.store.complete_purchase."+itemName, null);
	}
	public void RoadblockOutOfEnergy()
	{
		SwrveComponent.Instance.SDK.NamedEvent("gameplay.roadblock.out_of_energy", null);
	}
	public void RoadblockUnblocked()
	{
		SwrveComponent.Instance.SDK.NamedEvent("gameplay.roadblock.unblocked", null);
	}
}

/// <summary>
/// Plain pair of an activity id and its current amount.
/// </summary>
public class ActivityUnitSwrveHolder
{
	public uint ActivityID;
	public uint CurrentAmount;
}
