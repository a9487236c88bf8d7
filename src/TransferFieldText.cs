using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This component copy the text of a inputfiled to a target inputfield
/// </summary>
public class TransferFieldText : MonoBehaviour
{
    public InputField origin;
    public InputField target;

    public void Transfer()
    {
        // A missing reference only logs a message, and the target text stays unchanged.
        if (origin == null || target == null)
        {
            Debug.Log("Missing target or origin reference for TransferFieldText");
            return;
        }
        target.text = origin.text;
    }
}
