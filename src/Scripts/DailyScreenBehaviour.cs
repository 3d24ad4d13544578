/*
 * Drives a calendar panel of daily challenges. It reads the saved completed days, keeps only those
 * in the current month and the two before it, and lays out one month at a time on a fixed grid of
 * DailyScreenItem cells, with stars on completed days. OnShow sets the weekday headers for the
 * game language, then calls ProcessDailySaves before ShowMonth, because ShowMonth reads the
 * counters and list that call fills, then reselects the last chosen date. The arrow buttons move
 * currentMonth and showingMonth together, and ButtonPlay starts the daily for the cell stored in
 * SelectedItem.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Norvitia;

public class DailyScreenBehaviour : NorvitiaPanel
{
    public override Transform GetPanelTransform()
    {
        return Globals.admin.transformPanelMainDaily;
    }
    //
    public override PANEL_TYPE GetPanelType()
    {
        return PANEL_TYPE.MAIN;
    }
    //
    public override bool HasAds()
    {
        return false;
    }
    //
    public const int MAX_PREVIOUS_MONTH    = 2;
    public static Color COLOR_ACTIVE       = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    /// <summary>
    /// Same white at alpha 0.2, used to dim a month arrow that cannot be pressed.
    /// </summary>
    public static Color COLOR_NOTACTIVE    = new Color(1.0f, 1.0f, 1.0f, 0.2f);

    public tk2dTextMesh TextLabelThisMonth;
    public tk2dTextMesh TextLabelAllMonths;

    public KxGuiAnchor anchorSpriteThisMonth;

    public tk2dTextMesh TextHeaderDay1;
    public tk2dTextMesh TextHeaderDay2;
    public tk2dTextMesh TextHeaderDay3;
    public tk2dTextMesh TextHeaderDay4;
    public tk2dTextMesh TextHeaderDay5;
    public tk2dTextMesh TextHeaderDay6;
    public tk2dTextMesh TextHeaderDay7;

    public tk2dTextMesh TextCurrentMonth;
    public tk2dBaseSprite SpritePreviousMonth;
    public tk2dBaseSprite SpriteNextMonth;

    /// <summary>
    /// Grid cells in display order. ShowMonth puts day 1 at the weekday offset, so a 31-day month
    /// starting in the last column reaches index 36, and the array needs at least 37 cells.
    /// </summary>
    public DailyScreenItem[] AllDays;
    /// <summary>
    /// Set by DailyScreenItem.ButtonClick through Globals.admin.dailyScreenBehaviour. While it is
    /// null, ButtonPlay does nothing.
    /// </summary>
    public DailyScreenItem SelectedItem;

    /// <summary>
    /// Months back from the current month, from 0 to MAX_PREVIOUS_MONTH (2). It must stay in step
    /// with currentMonth, and ShowMonth uses it to pick which completion counter to show.
    /// </summary>
    public int showingMonth;
    /// <summary>
    /// Completed days that ProcessDailySaves found for this month, last month and two months ago,
    /// in that order.
    /// </summary>
    private int completedInMonth1;
    private int completedInMonth2;
    private int completedInMonth3;

    /// <summary>
    /// Overwritten by every cell click, so OnShow can restore the same day the next time the panel
    /// opens.
    /// </summary>
    public DateTime PreviouslySelectedDate = DateTime.Now;
    
    /// <summary>
    /// First day of the month on screen. Only the arrow buttons move it, one month at a time.
    /// </summary>
    public DateTime currentMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
    private bool weekStartsWithMonday = true; // INFO: We do not want to start Monday if it is English
    /// <summary>
    /// Date values of completed days inside the three tracked months, without duplicates. ShowMonth
    /// checks each day against it to decide on a star.
    /// </summary>
    private List<int> listCompletedDaily = new List<int>();
    //
    //
    //
    public override void OnShow() 
    {
        // Copied first because ShowMonth clicks a cell, and every click overwrites
        // PreviouslySelectedDate.
        DateTime previouslySelected = PreviouslySelectedDate;

        weekStartsWithMonday = true;
        // English and any language not listed here start the week on Sunday. The listed languages
        // start on Monday.
        switch (Globals.gameLanguage)
        {
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
            default:
                weekStartsWithMonday = false;
                break;

            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH:
            case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN:
                weekStartsWithMonday = true;
                break;
        }
        // The header order must match the column offsets that ShowMonth computes from the same
        // flag. Each maxChars is set to its string's length so the mesh has room for every
        // character.
        if (weekStartsWithMonday == true)
        {
            TextHeaderDay1.text = Globals.textManager.GetText("SHORT MONDAY"); TextHeaderDay1.maxChars = TextHeaderDay1.text.Length;
            TextHeaderDay2.text = Globals.textManager.GetText("SHORT TUESDAY"); TextHeaderDay2.maxChars = TextHeaderDay2.text.Length;
            TextHeaderDay3.text = Globals.textManager.GetText("SHORT WEDNESDAY"); TextHeaderDay3.maxChars = TextHeaderDay3.text.Length;
            TextHeaderDay4.text = Globals.textManager.GetText("SHORT THURSDAY"); TextHeaderDay4.maxChars = TextHeaderDay4.text.Length;
            TextHeaderDay5.text = Globals.textManager.GetText("SHORT FRIDAY"); TextHeaderDay5.maxChars = TextHeaderDay5.text.Length;
            TextHeaderDay6.text = Globals.textManager.GetText("SHORT SATURDAY"); TextHeaderDay6.maxChars = TextHeaderDay6.text.Length;
            TextHeaderDay7.text = Globals.textManager.GetText("SHORT SUNDAY"); TextHeaderDay7.maxChars = TextHeaderDay7.text.Length;
        }
        else
        {
            TextHeaderDay1.text = Globals.textManager.GetText("SHORT SUNDAY"); TextHeaderDay1.maxChars = TextHeaderDay1.text.Length;
            TextHeaderDay2.text = Globals.textManager.GetText("SHORT MONDAY"); TextHeaderDay2.maxChars = TextHeaderDay2.text.Length;
            TextHeaderDay3.text = Globals.textManager.GetText("SHORT TUESDAY"); TextHeaderDay3.maxChars = TextHeaderDay3.text.Length;
            TextHeaderDay4.text = Globals.textManager.GetText("SHORT WEDNESDAY"); TextHeaderDay4.maxChars = TextHeaderDay4.text.Length;
            TextHeaderDay5.text = Globals.textManager.GetText("SHORT THURSDAY"); TextHeaderDay5.maxChars = TextHeaderDay5.text.Length;
            TextHeaderDay6.text = Globals.textManager.GetText("SHORT FRIDAY"); TextHeaderDay6.maxChars = TextHeaderDay6.text.Length;
            TextHeaderDay7.text = Globals.textManager.GetText("SHORT SATURDAY"); TextHeaderDay7.maxChars = TextHeaderDay7.text.Length;
        }
        //
        ProcessDailySaves();
        ShowMonth(currentMonth);
        //
        for (int i = 0; i <= AllDays.GetUpperBound(0); i++)
        {
            // Restores the earlier selection. It runs after ShowMonth has already selected today
            // or the last day, so it takes over when the stored date is in the shown month and
            // otherwise leaves that default.
            if (AllDays[i] != null)
            {
                if (AllDays[i].dailyDate.Month == currentMonth.Month && AllDays[i].dailyDate.Year == previouslySelected.Year)
                {
                    if (AllDays[i].dailyDate.Month == previouslySelected.Month && AllDays[i].dailyDate.Day == previouslySelected.Day)
                    {
                        AllDays[i].ButtonClick();
                    }
                }
            }
        }
    }
    //
    //
    //
    public override void OnOrientationChanged()
    {
        // The anchor may be unassigned here. When it is present it is laid out again for the new
        // orientation.
        if (anchorSpriteThisMonth != null) 
        {
            anchorSpriteThisMonth.Setup();
        }
    }
    //
    //
    //
    public bool ProcessDailySaves()
    {
        // Rebuilds listCompletedDaily and the three month counters from
        // Globals.options.dailyCompletions. The months are counted relative to today, not to the
        // month on screen. Returns true if any of the three months has every day completed.
        bool isADailyMonthCompleted = false;
        // One list per tracked month, holding the GetDateAsInt value of each of its days, used to
        // sort saved entries by month.
        List<int> daysFormat1 = new List<int>();
        List<int> daysFormat2 = new List<int>();
        List<int> daysFormat3 = new List<int>();

        int numDaysFormat1 = 0;
        int numDaysFormat2 = 0;
        int numDaysFormat3 = 0;

        completedInMonth1 = 0;
        completedInMonth2 = 0;
        completedInMonth3 = 0;

        DateTime currentMonthBegin = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        numDaysFormat1 = DateTime.DaysInMonth(currentMonthBegin.Year, currentMonthBegin.Month);

        for (int i = 1; i <= numDaysFormat1; i++) 
        {
            DateTime day = new DateTime(currentMonthBegin.Year, currentMonthBegin.Month, i);
            daysFormat1.Add(Globals.GetDateAsInt(day));
        }
        //
        DateTime lastMonth = currentMonthBegin.AddMonths(-1);
        numDaysFormat2 = DateTime.DaysInMonth(lastMonth.Year, lastMonth.Month);
        
        for (int i = 1; i <= numDaysFormat2; i++) 
        {
            DateTime day = new DateTime(lastMonth.Year, lastMonth.Month, i);
            daysFormat2.Add(Globals.GetDateAsInt(day));
        }
        //
        DateTime month2monthsAgo = currentMonthBegin.AddMonths(MAX_PREVIOUS_MONTH * -1);
        // The third window is MAX_PREVIOUS_MONTH months back, so changing that constant moves it.
        // There are still only three windows however large the constant is.
        numDaysFormat3 = DateTime.DaysInMonth(month2monthsAgo.Year, month2monthsAgo.Month);
        
        for (int i = 1; i <= numDaysFormat3; i++) 
        {
            DateTime day = new DateTime(month2monthsAgo.Year, month2monthsAgo.Month, i);
            daysFormat3.Add(Globals.GetDateAsInt(day));
        }
        //
        listCompletedDaily.Clear();
        // The list was just cleared so repeated calls rebuild it. With no saved string, all
        // counters stay 0 and the save is rewritten empty.
        if (!String.IsNullOrEmpty(Globals.options.dailyCompletions))
        {
            // Entries are separated by semicolons. Empty pieces, such as the one after a trailing
            // semicolon, are dropped.
            string[] spl = Globals.options.dailyCompletions.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            
            if (spl != null)
            {                
                for (int i = 0; i <= spl.GetUpperBound(0); i++)
                {
                    // Entries that fail to parse come back as -1 and are skipped.
                    int intValue = Globals.TryParseInt(spl[i], -1);
                        
                    if (intValue != -1) 
                    {
                        // A value can match at most one month's list, since the three months hold
                        // different days. The Contains check on listCompletedDaily stops a day
                        // saved twice from counting twice.
                        if (daysFormat1.Contains(intValue)) 
                        {
                            if (!listCompletedDaily.Contains(intValue)) 
                            {
                                listCompletedDaily.Add(intValue);
                                completedInMonth1++;
                            }
                        }
                        
                        if (daysFormat2.Contains(intValue)) 
                        {
                            if (!listCompletedDaily.Contains(intValue)) 
                            {
                                listCompletedDaily.Add(intValue);
                                completedInMonth2++;
                            }
                        }
                        
                        if (daysFormat3.Contains(intValue)) 
                        {
                            if (!listCompletedDaily.Contains(intValue)) 
                            {
                                listCompletedDaily.Add(intValue);
                                completedInMonth3++;
                            }
                        }
                    }
                }
            }
        }
        //
        Globals.options.dailyCompletions = string.Empty;
        // The saved string is rewritten with only the kept days, each zero-padded to eight digits
        // and followed by a semicolon. Duplicates and days older than the third month are
        // therefore dropped from the save.
        for (int i = 0; i < listCompletedDaily.Count; i++) 
        {
            Globals.options.dailyCompletions += string.Format("{0:D8};", listCompletedDaily[i]);
        }
        //
        if (completedInMonth1 >= numDaysFormat1)
        {
            // A month counts as done when every one of its days is completed, for example 30 of 30
            // in a 30-day month. It is appended to the goal manager's string as four year digits,
            // two month digits and a semicolon, and only if that text is not already there.
            isADailyMonthCompleted = true;
            
            string yearMonth = string.Format("{0:D4}{1:D2};", currentMonthBegin.Year, currentMonthBegin.Month);
            if (!Globals.goalManager.NumDailyExclusiveCompletedMonths.Contains(yearMonth)) 
            {
                Globals.goalManager.NumDailyExclusiveCompletedMonths += yearMonth;
            }
        }
        
        if (completedInMonth2 >= numDaysFormat2)
        {
            isADailyMonthCompleted = true;
            
            string yearMonth = string.Format("{0:D4}{1:D2};", lastMonth.Year, lastMonth.Month);
            if (!Globals.goalManager.NumDailyExclusiveCompletedMonths.Contains(yearMonth)) 
            {
                Globals.goalManager.NumDailyExclusiveCompletedMonths += yearMonth;
            }
        }
        
        if (completedInMonth3 >= numDaysFormat3)
        {
            isADailyMonthCompleted = true;
            
            string yearMonth = string.Format("{0:D4}{1:D2};", month2monthsAgo.Year, month2monthsAgo.Month);
            if (!Globals.goalManager.NumDailyExclusiveCompletedMonths.Contains(yearMonth)) 
            {
                Globals.goalManager.NumDailyExclusiveCompletedMonths += yearMonth;
            }
        }
        //
        return isADailyMonthCompleted;
    }
    //
    //    
    //
    public void ShowMonth(DateTime d)
    {
        // Lays out month d. It hides every cell, refreshes the totals and the month title, dims
        // arrows that cannot be used, fills cells from the weekday offset onward and selects a
        // day. Hiding everything first leaves the cells before day 1 and after the last day
        // invisible.
        ShowHideDays(AllDays, false);
        
        TextLabelAllMonths.text = Globals.textManager.GetText("ALL MONTHS") + " " + Globals.goalManager.NumDailyExclusiveCompletedGames.ToString();
        TextLabelAllMonths.maxChars = TextLabelAllMonths.text.Length;
        TextLabelAllMonths.Commit();
        //
        int showingCounter = 0;
        // Picks the counter for how far back the view is. Any value outside 0 to 2 shows 0.
        switch (showingMonth)
        {
            case 0: showingCounter = completedInMonth1; break;
            case 1: showingCounter = completedInMonth2; break;
            case 2: showingCounter = completedInMonth3; break;
        }
        TextLabelThisMonth.text = Globals.textManager.GetText("THIS MONTH") + " " + showingCounter.ToString();
        TextLabelThisMonth.maxChars = TextLabelThisMonth.text.Length;
        TextLabelThisMonth.Commit();
        //
        anchorSpriteThisMonth.Setup();
        //
        TextCurrentMonth.text = Globals.textManager.GetText("MONTH " + d.Month.ToString("D2"), string.Empty);
        TextCurrentMonth.maxChars = TextCurrentMonth.text.Length;

        // With MAX_PREVIOUS_MONTH at 2, the previous arrow dims at showingMonth 2 and the next
        // arrow dims at 0, matching the early returns in the button handlers.
        SpritePreviousMonth.color = (showingMonth >= MAX_PREVIOUS_MONTH) ? COLOR_NOTACTIVE : COLOR_ACTIVE;
        SpriteNextMonth.color = (showingMonth > 0) ? COLOR_ACTIVE : COLOR_NOTACTIVE;
        //
        int j = 0;
        DateTime firstDay = new DateTime(d.Year, d.Month, 1);
        // Column of day 1. A month starting on Wednesday, for example, begins at index 2 with
        // Monday-first weeks and at index 3 with Sunday-first weeks.
        if (weekStartsWithMonday == true)
        {
            switch (firstDay.DayOfWeek)
            {
                case DayOfWeek.Monday:    j = 0; break;
                case DayOfWeek.Tuesday:   j = 1; break;
                case DayOfWeek.Wednesday: j = 2; break;
                case DayOfWeek.Thursday:  j = 3; break;
                case DayOfWeek.Friday:    j = 4; break;
                case DayOfWeek.Saturday:  j = 5; break;
                case DayOfWeek.Sunday:    j = 6; break;
            }
        }
        else
        {
            switch (firstDay.DayOfWeek)
            {
                case DayOfWeek.Sunday:    j = 0; break;
                case DayOfWeek.Monday:    j = 1; break;
                case DayOfWeek.Tuesday:   j = 2; break;
                case DayOfWeek.Wednesday: j = 3; break;
                case DayOfWeek.Thursday:  j = 4; break;
                case DayOfWeek.Friday:    j = 5; break;
                case DayOfWeek.Saturday:  j = 6; break;
            }
        }
        
        // Cleared so the check after the loop can tell whether today fell in this month. The cell
        // clicks below set it again.
        SelectedItem = null;
        for (int i = 1; i <= DateTime.DaysInMonth(d.Year, d.Month); i++) 
        {
            DateTime day = new DateTime(d.Year, d.Month, i);
            
            DailyScreenItem item = AllDays[j];
            item.text.text = i.ToString();
            // Setup marks days after today as future, so those cells ignore clicks.
            item.Setup(day);
            item.gameObject.SetActive(true);

            if (day.Year == DateTime.Now.Year)
            {
                if (day.Month == DateTime.Now.Month)
                {
                    if (day.Day == DateTime.Now.Day)
                    {
                        // INFO: At first show the current day (Today) in a month
                        item.ButtonClick();
                    }
                }
            }
            
            // Completed days show a star in place of the day number.
            if (listCompletedDaily.Contains(Globals.GetDateAsInt(day)))
            {
                item.text.gameObject.SetActive(false);
                item.star.gameObject.SetActive(true);
            }
            else
            {
                item.text.gameObject.SetActive(true);
                item.star.gameObject.SetActive(false);
            }
            
            j++;
        }
        //
        if (SelectedItem == null)
        {
            // Past months have no today cell, so their last day gets selected. j has moved one
            // past the last placed cell.
            AllDays[(j - 1)].ButtonClick();
        }
    }
    //
    private void ShowHideDays(DailyScreenItem[] days, bool state)
    {
        // Tolerates a null array and null entries.
        if (days == null)
        {
            return;
        }
        
        for (int i = 0; i <= days.GetUpperBound(0); i++)
        {
            if (days[i] != null)
            {
                days[i].gameObject.SetActive(state);
            }
        }
    }
    //
    //
    //
    public void ButtonPlay()
    {
        // With no cell selected, pressing play does nothing.
        if (SelectedItem != null)
        {
            Globals.admin.playScreenBehaviour.StartDaily(SelectedItem.dailyDate);
        }
    }
    //
    public void ButtonPreviousMonth()
    {
        if (showingMonth >= MAX_PREVIOUS_MONTH)
        {
            return;
        }
        //
        showingMonth++;
        //
        currentMonth = currentMonth.AddMonths(-1);
        // currentMonth changes together with showingMonth, so the counter shown stays matched to
        // the month shown.
        ShowMonth(currentMonth);
    }
    //
    public void ButtonNextMonth()
    {
        if (showingMonth <= 0)
        {
            return;
        }
        //
        showingMonth--;
        //
        currentMonth = currentMonth.AddMonths(1);
        ShowMonth(currentMonth);
    }
}
