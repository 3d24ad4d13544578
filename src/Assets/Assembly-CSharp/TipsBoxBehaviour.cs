/*
 * Shows an array of tip strings one page at a time in a panel. Show ignores null or empty arrays,
 * starts before the first page and steps forward. Previous and Next step by one, and stepping past
 * the last page hides the panel. On the last page the separate close button is hidden and Next
 * reads Close; Previous only appears after the first page.
 */
using UnityEngine;


public class TipsBoxBehaviour : MonoBehaviour
{
    public GameObject goButtonClose;
    public GameObject goButtonPrevious;
    public tk2dTextMesh textButtonNext;
    public tk2dTextMesh textMessage;
    public tk2dTextMesh textPage;

    public bool isActive;

    string[] lines;
    int currentLine;

    public void Show(string[] showLines)
    {
        if (showLines==null)
        {
            return;
        }

        if (showLines.Length==0)
        {
            return;
        }

        lines = showLines;
        // -1 so that the ButtonNext call below lands on page 0.
        currentLine = -1;

        ButtonNext();

        isActive = true;

        Globals.admin.transformPanelTipsBox.SetWithCurrentZ(Vector3.zero);
        Globals.admin.transformPanelTipsBox.gameObject.SetActive(true);
    }

    public void Hide()
    {
        isActive = false;

        Globals.admin.transformPanelTipsBox.gameObject.SetActive(false);
        Globals.admin.transformPanelTipsBox.SetWithCurrentZ(Admin.POSITION_COMPLETELY_HIDDEN);
    }

    void ShowLine(int step)
    {
        currentLine += step;

        // With three lines, Next on page index 2 gives 3, which hides the panel.
        if (currentLine>lines.GetUpperBound(0))
        {
            Hide();
            return;
        }

        // Shown 1-based: page 0 of three lines reads "1 / 3".
        textPage.text = string.Format("{0} / {1}", currentLine+1, lines.GetUpperBound(0)+1);
        
        textPage.maxChars = textPage.text.Length;
        textPage.Commit();

        textMessage.text = lines[currentLine];
        textMessage.maxChars = textMessage.text.Length;
        textMessage.Commit();

        if (currentLine == lines.GetUpperBound(0))
        {
            goButtonClose.SetActive(false);
            textButtonNext.text = Globals.textManager.GetText("Close");            
        }
        else
        {
            goButtonClose.SetActive(true);
            textButtonNext.text = Globals.textManager.GetText("Next");
        }

        goButtonPrevious.SetActive((currentLine > 0));        
        
        textButtonNext.maxChars = textButtonNext.text.Length;
        textButtonNext.Commit();
    }

    public void ButtonClose()
    {
        Hide();
    }

    public void ButtonPrevious()
    {
        ShowLine(-1);
    }

    public void ButtonNext()
    {
        ShowLine(1);
    }
}
