/*
 * Checks the name typed into ipText, showing the continue button only for names longer than two
 * characters, and stores the name lowercased.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputBox : MonoBehaviour
{
    public GameObject ipText;
    public static InputBox _obj;
    public GameObject continueButn;
    public GameObject requiredText;

    void Awake()
    {
        _obj = this;
    }

    public void onClickedInputBox(InputField text)
    {
        string _stringText = ipText.GetComponent<InputField>().text;
        _stringText = _stringText.ToLower();
        // Three or more characters enable continue; shorter input shows requiredText instead, yet
        // is still stored below.
        if (_stringText.Length > 2)
        {
            continueButn.SetActive(true);
            requiredText.SetActive(false );
        }
        else
        {
            continueButn.SetActive(false);
            requiredText.SetActive(true );
        }
        DocumentClass._docClass.m_userName = _stringText;
    }

}
