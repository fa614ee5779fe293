/*
 * Handles the redeem-code field: input equal to DataStorage.instance.code grants 250 crystals
 * once, records the code and saves. A reused code or a different input is replaced by a message in
 * the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedeemCode : MonoBehaviour
{
    [SerializeField]
    InputField inputCode;
    [SerializeField]
    Transition notif;
    [SerializeField]
    Text crystal;

    public void SubmitCode ()
    {
        if(inputCode.text == DataStorage.instance.code)
        {
            if (DataStorage.instance.currentData.redeemedCodes.Contains(inputCode.text))
            {
                inputCode.text = "Code Used!";
            }
            else
            {
                DataStorage.crystal += 250;
                crystal.text = DataStorage.crystal.ToString();
                // Recording and saving right away makes the Contains check above reject this code
                // later.
                DataStorage.instance.currentData.redeemedCodes.Add(inputCode.text);
                DataStorage.instance.Save();
                notif.StartTransition();
                inputCode.text = string.Empty;
            }
        }
        else
        {
            inputCode.text = "Code Invalid!";
        }
    }
}
