/*
 * Pads an integer's decimal text with leading zeros up to len characters, e.g. 7 with len 3 gives
 * "007". Text already at least len long is returned unchanged.
 */
using UnityEngine;

public class MathUtil
{
    public static string IntToString(int value, int len)
    {
        string str = value.ToString();
        int count = len - str.Length;
        if (str.Length < len)
        {
            for (int i = 0; i < count; ++i)
            {
                str = "0" + str;
            }
        }

        return str;
    }
}
