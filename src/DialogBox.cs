using UnityEngine.UI;

/// <summary>
/// The popup with its own No label and an optional callback on Yes.
/// </summary>
public class DialogBox : IM_GenericPopUp
{
    public Text noText;

    System.Action onYes;

    // extra is not shown.
    public void SetPopUpDetails(string title, string action, string yes, string no, string message, System.Action onYes, string extra)
    {
        setPopUp(title, message, yes, action);
        noText.text = no;
        this.onYes = onYes;
    }

    public override void Yes()
    {
        if (onYes != null)
        {
            onYes();
        }
        base.Yes();
    }
}
