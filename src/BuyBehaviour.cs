/*
 * Handles in-app purchases from start to finish, shows a spinning waiting panel meanwhile, and
 * applies the upgrade once the store reports success. BuyItem refuses to start while offline or
 * while another purchase is pending; otherwise it records the id, shows the waiting panel and
 * hands off to NorvitiaIapSystem. PurchaseWasSuccessful applies the upgrade and, for new purchases
 * only, thanks the player and logs analytics. FinishThePurchase hides the panel and clears the
 * pending flag so the next BuyItem can proceed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buy behaviour class is used to process purchases. Purchases can be completed from multiple screens, each of which should connect
/// to the same buy behaviour to ensure that purchases are monitored and completed correctly.
/// </summary>
public class BuyBehaviour : NorvitiaMonoBehaviour
{
    /// <summary>
    /// Set in BuyItem and cleared only in FinishThePurchase, so until that is called every later
    /// BuyItem call does nothing.
    /// </summary>
    public bool attemptingPurchase = false;

    public GameObject PanelWaiting;
    public tk2dBaseSprite SpriteWaiting;
    public Transform TransformSpriteWaiting;
    public bool RotatingWaiting = false;
    /// <summary>
    /// FinishThePurchase does not clear this, so a success reported after RestoreItems reuses the
    /// last bought id, or the empty string.
    /// </summary>
    public string purchasingId = string.Empty;

	public void StartWaiting()
	{
		// The spin itself is driven by Update while RotatingWaiting is true.
		TransformSpriteWaiting.localRotation = new Quaternion( 0, 0, 0, 0 );
		RotatingWaiting = true;
		if( PanelWaiting != null )
		{
			PanelWaiting.SetActive( true );
		}
	}

	public void StopWaiting()
	{
		if( PanelWaiting != null )
		{
            PanelWaiting.SetActive( false );
		}

		RotatingWaiting = false;
	}

	/// <summary>
	/// Restoring never sets attemptingPurchase, so a BuyItem call can start while a restore is
	/// still waiting.
	/// </summary>
	public void RestoreItems()
	{
		StartWaiting();
        NorvitiaIapSystem.Instance.RestoreItems();
	}

	public void BuyItem( string id )
	{
		// The offline check runs before the pending flag is set, so an offline attempt leaves no
		// purchase pending.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			Globals.admin.messageBoxBehaviour.Show( MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText( "internet unavailable", string.Empty ), Globals.textManager.GetText( "OK", string.Empty ), "", "" , null, false );
			return;
		}

		if( attemptingPurchase == false )
		{
			Globals.Log( "Attempting purchase." );
			attemptingPurchase = true;
			purchasingId = id;

			StartWaiting();
            NorvitiaIapSystem.Instance.BuyItem(id);
		}
	}

    /// <summary>
    /// Resets ad check usage, sets kulKar, and marks the game as rated so the rating prompt is not
    /// shown. It then saves both the save manager and PlayerPrefs before hiding the banner and
    /// refreshing the options panel.
    /// </summary>
    public void PurchasedPack( string pack )
    {
        if (NorvitiaNetwork.Instance != null)
        {
            NorvitiaNetwork.Instance.SetAdCheckUsage( 0 );
        }

        if (Globals.options != null)
        {
            Globals.options.kulKar = true;
            Globals.options.rateShow = false;
            Globals.options.rateAskCount = 0;
            Globals.options.didRate = true;
        }

        if (Globals.saveManager != null)
        {
            Globals.saveManager.Save( true );
        }

        PlayerPrefs.Save();

        if (NorvitiaAdSystem.Instance != null)
        {
            NorvitiaAdSystem.Instance.HideBannerAd();
        }

        if (Globals.admin != null && Globals.admin.optionsBehaviour != null)
        {
            Globals.admin.optionsBehaviour.ShowUpgrade();
            // Re-lays out the options panel only if it is currently on screen.
            if (Globals.admin.optionsBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.SHOWING)
            {
                Globals.admin.optionsBehaviour.OnOrientationChanged();
            }
        }
    }

    public void PurchaseWasSuccessful( bool restoring )
    {
        PurchasedPack( purchasingId );

        // Restores skip the thank-you box, the sound and the analytics.
        if (restoring == false)
        {
            Globals.admin.messageBoxBehaviour.Show( MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.textManager.GetText( "thanks for your purchase", string.Empty ), Globals.textManager.GetText( "ok", string.Empty ), "", "", MessageBoxPurchasedReply, false );
            Globals.admin.PlaySoundClip( Globals.admin.soundCore.SoundStar, false );
            Globals.admin.AnalyticsLogEvent( "Purchased Pack", purchasingId );
            // Logs the whole days between install and today. For example, dates 10 days apart log
            // 10. Any exception is swallowed so the analytics call cannot break the purchase flow.
            try
            {
                Globals.admin.AnalyticsLogEventWithParameters( "Purchase Done After Days", new Dictionary<string,object>() { { "Days", Globals.GetIntDateAsDateTime( Globals.GetTodaysDateAsInt() ).Subtract( Globals.GetIntDateAsDateTime( Globals.options.installDate ) ).Days } } );
            }
            catch (Exception) { }
        }
    }

	public void FinishThePurchase()
	{
		StopWaiting();
		attemptingPurchase = false;
	}

	public void MessageBoxPurchasedReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
        // Reports CONFIRM to the IAP system whatever button the player chose.
        NorvitiaIapSystem.Instance.ClosedMessageBox(MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM);
	}

    void Update()
    {
        if (RotatingWaiting && TransformSpriteWaiting != null)
        {
            // Turns the sprite 360 degrees per second about the z axis. Scaling by deltaTime keeps
            // the speed the same at any frame rate.
            TransformSpriteWaiting.Rotate( -Vector3.forward * 360 * Time.deltaTime );
        }
    }
}
