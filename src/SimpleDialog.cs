/*
 * Shows a title-and-content dialog. ShowDialog loads the BasicDialog prefab from Resources,
 * parents it to the main canvas sized to its anchors, and passes the text to SetText. SetText
 * pushes ClickHideDialog onto the Android back handler, and ClickHideDialog pops the last event
 * before destroying the dialog, so the two calls must stay paired.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleDialog : MonoBehaviour {

    public static readonly string ResourcesPath = "BasicDialog";
    public Text title;
    public Text content;

    public static void ShowDialog(string title, string content)
    {
        // If the prefab is missing, nothing is shown and no back event is registered.
        GameObject prefab = (GameObject)Resources.Load(ResourcesPath);
        if (prefab != null)
        {
            GameObject go = (GameObject)GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = Vector3.one;

            // With the prefab's anchors, zero offsets make the rect match the anchor area exactly.
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;

            //set text
            SimpleDialog simpleDialog = go.GetComponent<SimpleDialog>();
            if(simpleDialog != null)
            {
                simpleDialog.SetText(title, content);
            }
        }
    }

    public void SetText(string title, string content)
    {
        // Pressing the Android back button then closes the dialog. The pop in ClickHideDialog
        // removes the last event, which assumes this dialog registered most recently.
        AndroidBackButtonHandler.Instance.AddEvent(ClickHideDialog);

        if (this.title != null)
            this.title.text = title;

        if (this.content != null)
            this.content.text = content;
    }

    public void ClickHideDialog()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();

        if(gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
