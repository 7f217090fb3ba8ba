/*
 * Initializes HelpshiftManager at Start, optionally keeping this object across scene loads, and
 * draws two buttons that open FAQs or a conversation.
 */
using UnityEngine;

public class HelpshiftTester : MonoBehaviour {
    public bool dontDestroyOnLoad = true;
    
    void Start() {
        if(dontDestroyOnLoad) {
            DontDestroyOnLoad(this);
        }
        // Skips Initialize when it has already run.
        if(!HelpshiftManager.Initialized) {
            HelpshiftManager.Initialize();
        }
    }
    
    void OnGUI() {
        // The buttons are 100-pixel squares placed side by side at the top-left of the screen.
        if(GUI.Button(new Rect(0, 0, 100, 100), "FAQs")) {
            HelpshiftManager.ShowFAQs();
        }
        if(GUI.Button(new Rect(100, 0, 100, 100), "Conversation")) {
            HelpshiftManager.ShowConversation();
        }
    }
}
