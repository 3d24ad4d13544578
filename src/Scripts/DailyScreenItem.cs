/*
 * One calendar cell: Setup binds it to a date and colors it, and ButtonClick makes it the selected
 * cell of the panel reached through Globals.admin.dailyScreenBehaviour.
 */
using UnityEngine;

using System;

public class DailyScreenItem : MonoBehaviour
{
    public static Color COLOR_ACTIVE    = new Color(186f / 255f, 28f / 255f, 42f / 255f, 1.0f);
    public static Color COLOR_NOTACTIVE = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public static Color COLOR_FUTURE    = new Color(0f, 0f, 0f, 0f);
    
    public tk2dTextMesh text;
    public tk2dBaseSprite background;

    public tk2dBaseSprite star;
    
    public DateTime dailyDate = new DateTime(2015, 01, 01);
    
    private bool futureDate = false;
    //
    //
    //
    public void Setup(DateTime date)
    {
        dailyDate = date;
        background.color = COLOR_NOTACTIVE;
        futureDate = false;
        
        // Days whose GetDateAsInt value is after today's become future cells, drawn fully
        // transparent.
        if (Globals.GetDateAsInt(dailyDate) > Globals.GetDateAsInt(DateTime.Now))
        {
            futureDate = true;
            background.color = COLOR_FUTURE;
        }
    }
    //
    //
    //
    public void ButtonClick()
    {
        // Future cells ignore clicks, so the selection and the stored date stay unchanged.
        if (futureDate == true)
        {
            return;
        }
        //
        if (Globals.admin.dailyScreenBehaviour.SelectedItem != null)
        {
            // The old selection's background is reset before this cell takes over. The panel title
            // then switches to month name and day number.
            Globals.admin.dailyScreenBehaviour.SelectedItem.background.color = COLOR_NOTACTIVE;        
        }
        
        Globals.admin.dailyScreenBehaviour.SelectedItem = this;
        Globals.admin.dailyScreenBehaviour.PreviouslySelectedDate = dailyDate;
        background.color = COLOR_ACTIVE;
        //
        Globals.admin.dailyScreenBehaviour.TextCurrentMonth.text = string.Format("{0} {1}", Globals.textManager.GetText("MONTH " + dailyDate.Month.ToString("D2"), string.Empty), dailyDate.Day);
        Globals.admin.dailyScreenBehaviour.TextCurrentMonth.maxChars = Globals.admin.dailyScreenBehaviour.TextCurrentMonth.text.Length;
    }
}
