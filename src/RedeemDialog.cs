/*
 * Lets the player type a redeem code and submit it to AY_Redeem. The code is reduced to uppercase
 * letters and digits as it is typed. On submit, input is disabled and a loading overlay is shown
 * until the callback returns.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class RedeemDialog : AY_DialogView {

	public InputField CodeInputField;

	public override void OnLoad( object args )
	{
		base.OnLoad( args );

		// Added on load and removed on unload, so each opening holds one pair of listeners.
		CodeInputField.onValueChanged.AddListener( OnInputChanged );
		CodeInputField.onEndEdit.AddListener( OnInputEndEdit );
	}

	public override void OnUnload()
	{
		base.OnUnload();

		CodeInputField.onValueChanged.RemoveListener( OnInputChanged );
		CodeInputField.onEndEdit.RemoveListener( OnInputEndEdit );
	}

	protected override void NormalClose()
	{
		// _closing makes repeated close requests do nothing; the dialog then closes without a
		// transition effect.
		if( _closing ) return;
		_closing = true;
		
		onBeginClose.Invoke( closeDetail );
		
		// close directly
		viewManager.CloseDialog( viewName, AY_EffectType.None );
	}

	private void OnInputEndEdit( string s )
	{
		// Shows the placeholder again when editing ends with an empty field.
		if( CodeInputField.placeholder != null && string.IsNullOrEmpty( s ) ) CodeInputField.placeholder.enabled = true;
	}

	private void OnInputChanged( string input )
	{
		if( string.IsNullOrEmpty( input ) ) return;

		string upper = input.ToUpper();
		string result = string.Empty;
		for( int i = 0; i < upper.Length; i++ )
		{
			// After ToUpper, only A–Z and 0–9 are kept, so "ab-12 c" becomes "AB12C".
			if( ( upper[i] >= 'A' && upper[i] <= 'Z' ) || ( upper[i] >= '0' && upper[i] <= '9' ) ) result += upper[i];
		}
		// Setting the text raises onValueChanged again; this early return, or the empty check,
		// ends that second pass.
		if( result == input ) return;
		
		CodeInputField.text = result;
	}

	private void OnBtnExcuteRedeemClick()
	{
		string code = CodeInputField.text;
		// An empty field does nothing.
		if( code == string.Empty ) return;
		
		SetDisable();
		AY_ViewManager.SetLoadingHud( true, 0f, false );
		
		// Whatever the result code, the callback re-enables this dialog and the view manager and
		// hides the overlay.
		AY_Redeem.FetchRedeem( code, (int ret) =>
		                      {
			SetEnable();
			AY_ViewManager.main.SetEnable();
			AY_ViewManager.SetLoadingHud( false );
		} );
	}
}
