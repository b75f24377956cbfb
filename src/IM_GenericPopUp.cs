using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A yes/no popup: Yes carries out its action ("quit" quits the game), No closes it.
/// </summary>
public class IM_GenericPopUp : MonoBehaviour
{
    public Text titleText, messageText, yesText;
    public string action;

    public void setPopUp(string title, string message, string yes, string action)
    {
        titleText.text = title;
        messageText.text = message;
        yesText.text = yes;
        this.action = action;
    }

    public virtual void Yes()
    {
        if (action != null && action.ToLower() == "quit")
        {
            Application.Quit();
        }
        Destroy(gameObject);
    }

    public void No()
    {
        Destroy(gameObject);
    }
}
