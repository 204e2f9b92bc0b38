/*
 * Dialog with no behavior beyond the base dialog view.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class SizeMentionDialog : AY_DialogView 
{

}
