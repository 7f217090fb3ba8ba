/*
 * Popup for declining incoming energy gifts. OnEnable registers ClickCancel with the back-button
 * handler. Both buttons remove that handler and destroy the popup; declining also sets the local
 * flag, sends status 1 to the server and logs an analytics event.
 */
using UnityEngine;
using System.Collections.Generic;

public class CSAcceptEnergy : MonoBehaviour {
	public void OnEnable(){
		AndroidBackButtonHandler.Instance.AddEvent(ClickCancel);
	}
	public void ClickRejectEnergy(){
		PublicHolder.Instance.GlobalData.isRejectReceiveEnergy = true;
		
		PublicHolder.Instance.GlobalData.client.SetRejectEnergyStatus( PublicHolder.Instance.GlobalData.myId, 1,false );


		Dictionary<string, string> eParameters = new Dictionary<string, string>()
		{
			{ "event", "gameplay" },
			{ "event_type", "friend_action" },
			{ "event_subtype", "decline_energy"}
		};
		SwrveComponent.Instance.SDK.NamedEvent ("gameplay.friend_action."+"decline_energy",eParameters);

		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		Destroy(gameObject);
	}
	
	public void ClickCancel(){
		AndroidBackButtonHandler.Instance.RemoveLastEvent();
		
		Destroy(gameObject);
	}
}
