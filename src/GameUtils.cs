/*
 * Small shared helpers: Unity coroutines hosted on GameApp.Instance that run a callback after a
 * number of frames or seconds, a count of calendar days between two dates, and conversion between
 * non-negative ints and text written in a custom 32-symbol alphabet, where a symbol's index in the
 * alphabet is its digit value.
 */
using System;
using System.Collections;
using RalbeVex.Public;
using UnityEngine;

public class GameUtils
{
    public static void WaitForFramesDo(int frameCount = 1, Action fuc = null)
    {
        GameApp.Instance.StartCoroutine(ToWaitForFramesDo(frameCount, fuc));
    }

    public static void WaitForSecondsDo(float seconds = 1, Action fuc = null)
    {
        GameApp.Instance.StartCoroutine(ToWaitForSecondsDo(seconds, fuc));
    }

    private static IEnumerator ToWaitForSecondsDo(float seconds, Action fuc)
    {
        yield return new WaitForSeconds(seconds);
        if (fuc != null)
        {
            fuc();
        }
    }

    private static IEnumerator ToWaitForFramesDo(int frameCount, Action fuc)
    {
        // Post-decrement runs the loop frameCount times, so 3 waits three frames. With 0 or less,
        // the callback runs inside StartCoroutine before the call returns.
        while (frameCount --> 0)
        {
            yield return null;
        }
        if (fuc != null)
        {
            fuc();
        }
    }

    public static int DateSpanDays(DateTime dateStart, DateTime dateEnd)
    {
        // The round trip through a short date string drops the time of day. Jan 1 at 23:00 to Jan
        // 2 at 01:00 gives 1, not 0.
        DateTime dateStart2 = Convert.ToDateTime(dateStart.ToShortDateString());
        DateTime dateEnd2 = Convert.ToDateTime(dateEnd.ToShortDateString());
        TimeSpan ts = dateEnd2 - dateStart2;
        return ts.Days;
    }

    const string createPuzzleBase32Code = "6B4ALXQ8CJYSNPTEUD73GMK9F5RWHZIV";

    public static string Base10To32(int n)
    {
        // Zero and negative numbers both map to the index-0 symbol, so negatives cannot be
        // encoded.
        if (n <= 0)
        {
            return createPuzzleBase32Code[0].ToString();
        }

        string result = string.Empty;
        int digit = 0;

        while (n > 0)
        {
            // Digits are built from the least significant upward and prepended. For example, 33 is
            // 1*32+1, which gives the index-1 symbol written twice.
            digit = n % 32;
            result = createPuzzleBase32Code[digit] + result;
            n = n / 32;
        }

        return result;
    }

    public static int Base32To10(string code)
    {
        int result = 0;

        int p = code.Length - 1;
        int placeValue = 1;
        int digit = 0;

        while (p >=0)
        {
            // The lookup is case-sensitive. Any character outside the alphabet makes the whole
            // result -1, and a digit of 0 adds nothing.
            digit = createPuzzleBase32Code.IndexOf(code[p]);
            if (digit > 0)
            {
                result += digit * placeValue;    
            }
            else if (digit < 0)
            {
                return -1;
            }
            placeValue *= 32;
            p--;
        }

        return result;
    }
}
