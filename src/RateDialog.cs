/*
 * Five-star rating dialog in which each star button sets a level and repaints the stars. OK routes
 * ratings below five to the email dialog and a five-star rating to the app-rating dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using SYVORIX.UIFrame;

public class RateDialog : AY_DialogView {

	/// <summary>
	/// Defaults to 5 and is reset to 5 on every load.
	/// </summary>
	private int selectedLevel = 5;

	public Image[] RateStar;
	public Sprite WhiteStar;
	public Sprite YellowStar;

	public override void OnLoad( object args )
	{
		base.OnLoad( args );

		SetStarLevel( 5 );
	}

	private void SetStarLevel( int level )
	{
		// The loop is fixed at five, so RateStar needs at least five images. Stars below the level
		// are yellow: level 3 gives three yellow stars and two white ones.
		for( int i = 0; i < 5; i++ ) RateStar[i].sprite = ( i < level ? YellowStar : WhiteStar );

		selectedLevel = level;
	}

	private void OnBtnStar5Click()
	{
		SetStarLevel( 5 );
	}

	private void OnBtnStar4Click()
	{
		SetStarLevel( 4 );
	}

	private void OnBtnStar3Click()
	{
		SetStarLevel( 3 );
	}

	private void OnBtnStar2Click()
	{
		SetStarLevel( 2 );
	}

	private void OnBtnStar1Click()
	{
		SetStarLevel( 1 );
	}

	private void OnBtnOKClick()
	{
		viewManager.CloseCurrDialog( AY_EffectType.None );

		// The rating dialog closes with no effect before the follow-up dialog opens.
		if( selectedLevel < 5 ) viewManager.PopupDialogByDef( "SendEmailDialog", null );
		else viewManager.PopupDialogByDef( "RateAppDialog", null );
	}
}
