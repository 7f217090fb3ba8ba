/*
 * Shows a game-over retry panel fixed to the main camera. It pops in with a spring scale that
 * ignores time scale, so it still animates while the game is paused. Reupload plays a tween and
 * then shows the final scoreboard. Cancel returns to the menu. Both destroy the panel.
 */
using UnityEngine;

public class CSGameOverRetry : MonoBehaviour
{
  public Vector3 vPosOnCamera;
  public Transform TrMainBody;

  // Use this for initialization
  void Start()
  {
    transform.parent = Camera.main.transform;

    transform.localPosition = vPosOnCamera;

    if (TrMainBody != null)
    {
      TrMainBody.localScale = Vector3.zero;

      iTween.ScaleTo(TrMainBody.gameObject, iTween.Hash(
        "scale", Vector3.one
        , "ignoretimescale", true
        , "time", 0.5f
        , "easetype", iTween.EaseType.spring
        ));
    }
  }

  void ClickReuploadData()
  {
    iTween.ScaleTo(TrMainBody.gameObject, iTween.Hash(
      "scale", Vector3.one
      , "ignoretimescale", true
      , "time", 0.5f
      , "easetype", iTween.EaseType.spring
      , "oncomplete", "ReuploadData"
      , "oncompletetarget", gameObject
      ));

  }

  void ReuploadData()
  {
    CSNinja.singleNinja.FinalScoreBoardShow();
    Destroy(gameObject);
  }

  void ClickCancelReuploadData()
  {
    CSBtnManager.singleBtnManager.ClickEndSceneToMenu();
    Destroy(gameObject);
  }
}
