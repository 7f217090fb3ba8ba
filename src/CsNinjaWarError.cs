/*
 * Shows one error panel by index and registers a back handler. On accept it pops that handler,
 * notifies CSBtnManager when the index is below 5, and destroys this object.
 */
using UnityEngine;
public class CsNinjaWarError : MonoBehaviour 
{
	
	public Transform[] errorMessages;

    private int _errorIndex = 0;

	public void ShowErrorMessage(int errorIndex)
	{
        AndroidBackButtonHandler.Instance.AddEvent(ClickAccpetBtn);
		errorMessages[errorIndex].gameObject.SetActive(true);
        _errorIndex = errorIndex;
	}

	public void ClickAccpetBtn()
	{
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        if (_errorIndex<5)
        {
            CSBtnManager.singleBtnManager.ClickNinjaWarErrorAcceptBtn();
        }
		if(gameObject != null)
		{
			Destroy(gameObject);
		}
	}
}
