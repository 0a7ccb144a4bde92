/*
 * A three-column date picker for years from 1920, months and days. Each column's selected index is
 * an offset from 1 January 1920. Whenever a column's callback fires, a 0.5 s check is restarted.
 * When it runs, a day that does not exist in the chosen month is moved back to that month's last
 * day. SelectedDate applies the same limits to the stored year, month and day before it builds the
 * result.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using WELROFEN.Util;

namespace Picker
{
	public class ExampleDatePicker : ExampleMassiveStringPicker
	{
		[SerializeField]
		private MassivePickerScrollRect m_DayPickerScrollRect;

		[SerializeField]
		private MassivePickerScrollRect m_HourPickerScrollRect;

		[SerializeField]
		private MassivePickerScrollRect m_MinutePickerScrollRect;

		/// <summary>
		/// Calendar values, not indices. They are kept up to date by Init, OnSelectItem and the
		/// date check.
		/// </summary>
		private int year;
		private int month;
		private int day;

		/// <summary>
		/// While false, selecting an item plays no sound effect.
		/// </summary>
		public bool initOver = false;

    private DateTime m_BaseDay = new System.DateTime(1920, 1, 1);
    private DateTime current = new System.DateTime(2000, 1, 1);

    private IEnumerator coroutine;

    void Awake()
    {
      if (m_DayPickerScrollRect != null)
      {
        m_DayPickerScrollRect.callback = CheckDate;
      }
      if (m_HourPickerScrollRect != null)
      {
				m_HourPickerScrollRect.callback = CheckDate;
			}
			if (m_MinutePickerScrollRect != null)
			{
				m_MinutePickerScrollRect.callback = CheckDate;
			}
		}

    /// <summary>
    /// Each column scrolls to the value's offset from the base date. For example, 2000-03-15 gives
    /// indices 80, 2 and 14.
    /// </summary>
    public void Init(System.DateTime date)
    {
      current = date;
		year = date.Year;
		month = date.Month;
		day = date.Day;
      m_DayPickerScrollRect.ScrollAt(date.Year - m_BaseDay.Year, checkRange: true);
      m_HourPickerScrollRect.ScrollAt(date.Month - m_BaseDay.Month, checkRange: true);
      m_MinutePickerScrollRect.ScrollAt(date.Day - m_BaseDay.Day, checkRange: true);
    }

    protected System.DateTime _IndexToDate(int yearIndex, int monthIndex, int dayIndex)
    {
      return m_BaseDay.AddYears(yearIndex).AddMonths(monthIndex).AddDays(dayIndex);
    }

    /// <summary>
    /// Column 0 shows 1920 + index. Column 1 adds index months to January, so index 0 gives 1,
    /// index 11 gives 12 and index 12 wraps back to 1. Column 2 adds index days to the 1st, so
    /// index 30 gives 31.
    /// </summary>
    public override string GetText(int columnIndex, int index)
    {
      switch (columnIndex)
      {
        case 0:
          return _IndexToDate(index, 0, 0).Year.ToString();
        case 1:
          return _IndexToDate(0, index, 0).Month.ToString();
        case 2:
          return _IndexToDate(0, 0, index).Day.ToString();
        default:
          return string.Empty;
      }
    }

		public override void OnSelectItem(int index)
		{
			if(initOver)
				SingletonMonoBehaviour<SoundController>.Instance.PlaySE(SEEnum.SoundSE_17, false, false);
			if (coroutine != null)
      {
		      StopCoroutine(coroutine);
      }

		    DateTime date = _IndexToDate(m_DayPickerScrollRect.GetSelectedItemIndex(), m_HourPickerScrollRect.GetSelectedItemIndex(), m_MinutePickerScrollRect.GetSelectedItemIndex());
		// An index plus the base value turns back into a calendar value, for example month index 3
		// gives April (4).
		year = m_DayPickerScrollRect.GetSelectedItemIndex() + m_BaseDay.Year;
		month = m_HourPickerScrollRect.GetSelectedItemIndex() + m_BaseDay.Month;
		day = m_MinutePickerScrollRect.GetSelectedItemIndex() + m_BaseDay.Day;
    	}

    /// <summary>
    /// Each call cancels the pending check and starts a new one, so a burst of scroll callbacks
    /// leads to a single check 0.5 s after the last one.
    /// </summary>
    void CheckDate()
    {
      if (coroutine != null)
      {
        StopCoroutine(coroutine);
        coroutine = null;
      }
      coroutine = CheckDateCoroutine(time: 0.5f);
      StartCoroutine(coroutine);
    }

    IEnumerator CheckDateCoroutine(float time = 0.5f)
    {
      yield return new WaitForSeconds(time);

      // Month indices 3, 5, 8 and 10 are April, June, September and November. For these months,
      // day index 30 (the 31st) is moved back to index 29, the 30th.
      if (m_HourPickerScrollRect.GetSelectedItemIndex() == 3 || m_HourPickerScrollRect.GetSelectedItemIndex() == 5 || m_HourPickerScrollRect.GetSelectedItemIndex() == 8 || m_HourPickerScrollRect.GetSelectedItemIndex() == 10)
      {
        if (m_MinutePickerScrollRect.GetSelectedItemIndex() == 30)
        {
          m_MinutePickerScrollRect.ScrollAt(29, checkRange: false);
					day = 30;
          yield break;
        }
      }
      // In February (index 1), day index 28 or more means the 29th or later. It is moved to index
      // 27 (the 28th) in a common year, or to index 28 (the 29th) in a leap year.
      if (m_HourPickerScrollRect.GetSelectedItemIndex() == 1 && m_MinutePickerScrollRect.GetSelectedItemIndex() >= 28)
      {
        if (!IsLeap(m_DayPickerScrollRect.GetSelectedItemIndex() + m_BaseDay.Year))
        {
          m_MinutePickerScrollRect.ScrollAt(27, checkRange: false);
		      day = 28;
				}
        else
        {
          m_MinutePickerScrollRect.ScrollAt(28, checkRange: false);
					day = 29;
				}
      }
      yield break;
    }

    void OnDisable()
    {
      if (coroutine != null)
      {
        StopCoroutine(coroutine);
        coroutine = null;
      }
    }

    /// <summary>
    /// Gregorian rule: a year divisible by 4 is a leap year, unless it is divisible by 100 but not
    /// by 400. So 1900 is not a leap year and 2000 is.
    /// </summary>
    bool IsLeap(int year)
    {
    	return year % 4 == 0 ? (year % 100 != 0 ? true : (year % 400 == 0 ? true : false)) : false;
    }

		/// <summary>
		/// The getter writes the clamped day back into the field and into current. For example, a
		/// stored 2001-02-30 becomes 2001-02-28.
		/// </summary>
		public System.DateTime SelectedDate
		{
			get
			{
				if ((month == 4 || month == 6 || month == 9 || month == 11) && day == 31)
					day = 30;
				if (month == 2 && day >= 29)
				{
					if (!IsLeap(year))
						day = 28;
					else
						day = 29;
				}
				current = new System.DateTime(year, month, day);

				return current;
			}
		}
	}
}
