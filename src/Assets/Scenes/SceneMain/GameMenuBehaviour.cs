/*
 * Drives the game menu bar. Each panel button activates its panel, then CheckActiveButton tints
 * the button red while that panel is showing and records it in LastActiveButton. The previous tint
 * is therefore reset on the next press, or when the bar hides. Hint and Undo act only while the
 * board is playing, with no dealing, autocompleting, or main panel other than the play screen. The
 * exit button is shown only on PC.
 */
using UnityEngine;

public class GameMenuBehaviour : NorvitiaPanel
{
    public GameObject GoButtonExit;
    public tk2dBaseSprite SpriteButtonPlay;
    public tk2dBaseSprite SpriteButtonOptions;
    public tk2dBaseSprite SpriteButtonHelp;
    public tk2dBaseSprite SpriteButtonUndo;
    public tk2dBaseSprite SpriteButtonHint;
    public tk2dBaseSprite LastActiveButton;

    public static Color COLOR_ACTIVE = new Color(0.7294118f, 0.10980392f, 0.16470589f, 1);
    public static Color COLOR_NOTACTIVE = new Color(1, 1, 1, 1);

    public override Transform GetPanelTransform()
    {
        return Globals.admin.transformPanelBarGameMenu;
    }
    public override PANEL_TYPE GetPanelType()
    {
        return PANEL_TYPE.BAR;
    }
    public override void OnHide()
    {
        DeactivateActiveButton();
    }
    public override void OnShow()
    {
        GoButtonExit.SetActive(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC);
    }

    public void DeactivateActiveButton()
    {
        CheckActiveButton(null, null);
    }

    /// <summary>
    /// Always reverts the previous button to white first; passing nulls, as DeactivateActiveButton
    /// does, just clears it.
    /// </summary>
    public void CheckActiveButton(tk2dBaseSprite spriteButton, NorvitiaPanel thePanel)
    {
        if (LastActiveButton != null)
        {
            LastActiveButton.color = GameMenuBehaviour.COLOR_NOTACTIVE;
        }
        LastActiveButton = null;
        if ((spriteButton != null) && (thePanel != null))
        {
            spriteButton.color = (thePanel.PanelState == NorvitiaPanel.PANEL_STATE.SHOWING) ? GameMenuBehaviour.COLOR_ACTIVE : GameMenuBehaviour.COLOR_NOTACTIVE;
            LastActiveButton = spriteButton;
        }
        // A panel that is now hiding has already left its button white above, so the button is not
        // kept as active.
        if ((thePanel != null) && (thePanel.PanelState == NorvitiaPanel.PANEL_STATE.HIDING))
        {
            LastActiveButton = null;
        }
    }

    #region buttons

    public void ButtonOptions()
    {
        Globals.admin.optionsBehaviour.Activate();
        CheckActiveButton(SpriteButtonOptions, Globals.admin.optionsBehaviour);
    }

    public void ButtonHelp()
    {
        Globals.admin.helpBehaviour.Activate();
        CheckActiveButton(SpriteButtonHelp, Globals.admin.helpBehaviour);
    }

    public void ButtonHint()
    {
        if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING)
        {
            return;
        }
        // A null current main panel counts as the play screen, so hints still work.
        if (((Globals.admin.currentMainPanel != null) && (Globals.admin.currentMainPanel != Globals.admin.playScreenBehaviour)) || Globals.admin.board.isDealing || Globals.admin.board.isAutocompleting)
        {
            return;
        }
        Globals.admin.board.hintSystem.ShowHint();
    }
    public void ButtonPlay()
    {
        // Any hint on display is stopped before the play screen is activated.
        Globals.admin.board.hintSystem.StopShowHint();
        Globals.admin.playScreenBehaviour.Activate();
        CheckActiveButton(SpriteButtonPlay, Globals.admin.playScreenBehaviour);
    }

    public void ButtonUndo()
    {
        if (Globals.admin.board.boardState != Board.BOARD_STATE.PLAYING)
        {
            return;
        }
        if (((Globals.admin.currentMainPanel != null) && (Globals.admin.currentMainPanel != Globals.admin.playScreenBehaviour)) || Globals.admin.board.isDealing || Globals.admin.board.isAutocompleting)
        {
            return;
        }
        Globals.admin.board.undoSystem.Undo();
    }

    public void ButtonClose()
    {
        Globals.admin.gameMenuBehaviour.Activate();
        // Options becomes the remembered button, so the next CheckActiveButton resets its tint to
        // white.
        LastActiveButton = SpriteButtonOptions;
    }
    public void ButtonExit()
    {
        Application.Quit();
    }

    #endregion
}
