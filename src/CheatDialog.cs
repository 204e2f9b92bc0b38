/*
 * When the button is clicked, takes the text typed into the input field and clears the field. Any
 * non-empty text is passed to GameCheat.ExecuteCheatCode.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class CheatDialog : AY_DialogView
{
    public UnityEngine.UI.InputField CheatInputField;

    private void OnBtnDoCheatClick()
    {
        CheatInput();
    }

    private void CheatInput()
    {
        string cheatCode = CheatInputField.text;
        CheatInputField.text = string.Empty;
        if (!string.IsNullOrEmpty(cheatCode))
        {
            GameCheat.ExecuteCheatCode(cheatCode, true);
        }
    }
}
