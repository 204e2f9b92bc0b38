/*
 * Fills a Dictionary, a Hashtable and a List with 100,000 random ten-letter lowercase strings
 * under keys or indexes 0 to 99,999, then times one read of each entry per collection and logs the
 * real seconds taken. It also zero-pads integers to build a date-based key and logs the days since
 * the start of the month. While dragging, it logs the pointer position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class Testt : MonoBehaviour, IDragHandler
{
    [SerializeField]
    AnimationCurve m_Curve;

    int mapSize = 5;
    char[,] map = new char[,]
    {
        { '#', '#', '#', '#', '#' },
        { '#', 'A', 'a', '#', '#' },
        { '#', 'A', 'a', '#', '#' },
        { '#', 'A', 'a', '#', '#' },
        { '#', 'A', 'a', '#', '#' },
    };       
    // Use this for initialization
    void Start()
    {
 
        Dictionary<int, string> Dictionary = new Dictionary<int, string>();
        Hashtable Hashtable = new Hashtable();
        List<string> List = new List<string>();
        string temp = null;
        int max = 100000;
        // i only advances when key i is added, so each of the 100,000 keys gets exactly one
        // string.
        for (int i = 0; i < max; )
        {
            temp = string.Empty;
            for (int j = 0; j < 10; j++)
            {
                // The upper bound is exclusive, so this gives 0 to 25, and 97 + 0 to 25 spans 'a'
                // to 'z'.
                int randomAscii = UnityEngine.Random.Range(0, 26);
                temp += (char)(97 + randomAscii);
            }
            if (!Dictionary.ContainsKey(i))
            {
                Hashtable.Add(i, temp);
                Dictionary.Add(i++, temp);
                List.Add(temp);
            }
        }
        string hehe = "AAAAAAAAAA";
        // Only the Dictionary and List get this extra entry, giving 100,001 entries against the
        // Hashtable's 100,000.
        Dictionary.Add(max, hehe);
        List.Add(hehe);
        float t = Time.realtimeSinceStartup;
        for (int i = 0; i < max; i++) {
            bool b = Dictionary.ContainsKey(i);
        }
        Debug.Log(Time.realtimeSinceStartup - t);
        t = Time.realtimeSinceStartup;
        for (int i = 0; i < max; i++)
        {
            string str = List[i];
        }
        Debug.Log(Time.realtimeSinceStartup - t);
        t = Time.realtimeSinceStartup;
        for (int i = 0; i < max; i++)
        {
            string str = Hashtable[i] as string;
        }
        Debug.Log(Time.realtimeSinceStartup - t);
    }
    /// <summary>
    /// Left-pads with zeros up to len digits, so (7, 2) gives "07", and a value already at least
    /// len digits long is returned unchanged.
    /// </summary>
    private string IntToString(int value, int len)
    {
        string value_Str = value.ToString();
        if (value_Str.Length < len)
        {
            int padding = len - value_Str.Length;
            for (int i = 0; i < padding; i++)
            {
                value_Str = "0" + value_Str;
            }
        }
        return value_Str;
    }
    /// <summary>
    /// 转换key
    /// </summary>
    public void SaveProcessState(DateTime date)
    {
        // For 2024-03 this gives "2" + "03" = "203".
        string dateStr = IntToString(date.Year,4).Substring(0, 1) + IntToString(date.Month, 2);
        DateTime currentTimeDT = new DateTime(date.Year, date.Month, 1);
        // Measured from midnight on the 1st, so the 15th at any hour gives 14 days.
        TimeSpan timeSpan = date - currentTimeDT;
        Debug.Log("days:" +timeSpan.Days);
        Debug.Log(0);
    }
    public void OnDrag(PointerEventData eventData)
    {
        Debug.Log(eventData.position);
    }
    public object Dictionary { get; set; }
}
