// Scene "Loading" (build index 0): the holder of the global state, the loading camera with CSLoading and its
// screens, and the start-up managers.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class LoadingScene {
		/// <summary>
		/// Builds the scene in three groups: the holder object with the global data and server
		/// settings, the loading camera whose CSLoading fields each get a created object, and the
		/// managers. SimpleTimeout comes last because it takes the guest button and the CSLoading
		/// made above.
		/// </summary>
		public static void Build() {
			GameObject holderGo = W.Obj("PublicHolder");
			PublicHolder holder = holderGo.AddComponent<PublicHolder>();
			// The global data, words and network callback all sit on the holder's own object and
			// are reached through the holder's fields.
			holder.GlobalData = holderGo.AddComponent<CSGlobalData>();
			// SpecialServer, together with the three Settings values, points the client at the
			// configured host, port and pay address.
			holder.GlobalData.theServerType = ServerType.SpecialServer;
			holder.GlobalData.mySpecialIp = Settings.ServerHost;
			holder.GlobalData.mySpecialPort = Settings.ServerPort;
			holder.GlobalData.mySpecialPayUrl = Settings.PayUrl;
			holder.WordsInNinja = holderGo.AddComponent<CSWordsInNinja>();
			holder.NetworkCallback = holderGo.AddComponent<CSNetWorkCallBack>();

			GameObject camGo = W.Obj("LoadingCamera");
			camGo.tag = "MainCamera";
			camGo.AddComponent<Camera>();
			CSLoading l = camGo.AddComponent<CSLoading>();
			Transform t = camGo.transform;
			// Settings.Version must hold at least three numbers; only the first three are read.
			int[] v = Settings.Version;
			l.FirstVer = v[0]; l.SecondVer = v[1]; l.ThirdVer = v[2];
			l.splashContainer = W.Obj("Splash", t).transform;
			W.Add<Text>("Title", l.splashContainer).text = "Loading";
			l.loadingContainer = W.Obj("Loading", t, false).transform;
			l.progressBar = W.Add<Image>("ProgressBar", l.loadingContainer);
			l.tipsText = W.Add<Text>("Tips", l.loadingContainer);
			l.loadingText = W.Add<Text>("LoadingText", l.loadingContainer);
			l.ninjaStar = W.Obj("NinjaStar", l.loadingContainer).transform;
			l.starAnimation = W.Obj("StarAnimation", t, false).transform;
			l.loginGuestButton = W.Button("GuestLogin", t, "Play as guest");
			l.loginFacebookButton = W.Button("FacebookLogin", t, "Facebook");
			l.loginGooglePlusButton = W.Button("GooglePlusLogin", t, "Google+");
			l.loginYixinButton = W.Button("YixinLogin", t, "Yixin");
			l.loginOtherButton = W.Button("OtherLogin", t, "Log in");
			l.quickLoadingContainer = W.Obj("QuickLoading", t).transform;
			l.quickLoadingPrefab = Prefabs.QuickLoading;
			l.TrServerBtns = W.Obj("ServerButtons", t, false).transform;
			l.ServerBtn = Prefabs.ServerBtn;
			l.CustomerPolicy = W.Add<CSCustomerPolicy>("CustomerPolicy", t).gameObject;
			l.CustomerPolicy.SetActive(false);

			// One dialog per DialogType, in the enum's order (ShowDialog shows the one at the type's index).
			l.dialogContainer = W.Obj("Dialogs", t, false).transform;
			string[] types = Enum.GetNames(typeof(DialogType));
			l.TrTypeOfDialog = new Transform[types.Length];
			for (int i = 0; i < types.Length; i++) {
				l.TrTypeOfDialog[i] = W.Obj(types[i], l.dialogContainer, false).transform;
				// Each dialog's Message text is its type's name, so a dialog shown on screen reads
				// as its DialogType.
				W.Add<Text>("Message", l.TrTypeOfDialog[i]).text = types[i];
			}
			// Indexing by (int)DialogType assumes the enum's values run from 0 to its count minus
			// one, matching the names array above. The maintenance reason, freeze reason and
			// freeze time are extra texts under their own dialogs.
			l.systemMaintenanceText = W.Add<Text>("Reason", l.TrTypeOfDialog[(int)DialogType.SystemMaintenance]);
			l.TrFrozenAccount = l.TrTypeOfDialog[(int)DialogType.FrozenAccount];
			l.accountFreezeReasonText = W.Add<Text>("Reason", l.TrFrozenAccount);
			l.accountFreezeTimeText = W.Add<Text>("Time", l.TrFrozenAccount);
			l.TrGameCenter = W.Obj("GameCenter", l.TrFrozenAccount).transform;
			// Both update choices sit under the NewVersion dialog.
			l.TrForceUpdate = W.Obj("ForceUpdate", l.TrTypeOfDialog[(int)DialogType.NewVersion]).transform;
			l.TrLaterUpdate = W.Obj("LaterUpdate", l.TrTypeOfDialog[(int)DialogType.NewVersion]).transform;
			// The name buttons hang directly under the dialog container, not under any one dialog.
			l.nameOkayButton = W.Obj("NameOkay", l.dialogContainer).transform;
			l.nameCancelButton = W.Obj("NameCancel", l.dialogContainer).transform;

			GameObject managers = W.Obj("Managers");
			// InitializationManager gets its own Managers object as the object to disable.
			managers.AddComponent<InitializationManager>().disableObject = managers;
			managers.AddComponent<SwrveManager>().SwrvePrefab_Android = Prefabs.Swrve;
			managers.AddComponent<PluginManager>();
			managers.AddComponent<SwrveAdjustBridge>();
			managers.AddComponent<LanguageEnforcer>();
			SimpleTimeout timeout = W.Add<SimpleTimeout>("SimpleTimeout");
			// The timeout is tied to this scene's guest button and loading component, so both must
			// exist before this line.
			timeout.loginButton = l.loginGuestButton.gameObject;
			timeout.loading = l;
		}
	}
}
