/*
 * Holds one puzzle level parsed from JSON: grid and clue type from a game-mode string, the letter
 * queue, optional column and row sizes, the answer words and a trace. FromJson accepts a long and
 * a short key for each field and returns false on a missing queue, a queue whose length is not a
 * square, an empty word list or a word over ten letters, keeping any fields set before that point.
 * MapSize is a column and row pair that can serve as a dictionary key, and LevelRecord writes
 * per-level progress as an underscore-separated string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using System;

// Clue(In War) - Formerly Sayings
/// <summary>
/// 解法不同或者onemore子母差异
/// </summary>
[Serializable]
public class LevelInfo
{
    /// <summary>
    /// Maximum letters in a word once punctuation is stripped; a longer word makes FromJson return
    /// false.
    /// </summary>
    private const int WORD_MAXI_LEN = 10;

    public int id;

	public CharArrayType arrayType = CharArrayType.Square;

    public ClueType clueType = ClueType.None;

    public string[] wordsOrig;
    public string[] words;
    /// <summary>
    /// charIndicesInOrig[i][k] is the index in wordsOrig[i] of the k-th letter of words[i]; "DON'T"
    /// gives words "DONT" and indices 0, 1, 2, 4.
    /// </summary>
    public int[][] charIndicesInOrig;   //存储原生字母下标

    public int mapSize;
    public MapSize namedMapSize;
    public string trace;
    public string queue = string.Empty;

    public LevelInfo() { }

    public LevelInfo(JSONNode leveljsn, int level = 0)
    {
        // FromJson's result is ignored here, so a failed parse still yields an object with its id
        // set.
        FromJson(leveljsn);
        this.id = level;
    }

    public LevelInfo(string leveljsn, int id = 0)
    {
        FromJson(leveljsn);
        this.id = id;
    }

    public static char NULL_CHAR = '-';
	/// <summary>
	/// '#' is also the character trimmed from the end of a trace in FromJson.
	/// </summary>
	public static char HOLD_CHAR = '#';
    public static char SPACE_CHAR = ' ';
    public static string PUNCTUATION_SET = ".,!?;:/-'\"";

    /// <summary>
    /// [On] 解析json数据，给关卡数据赋值 - 1
    /// </summary>
    /// <param name="leveljsn"></param>
    /// <returns></returns>
    public bool FromJson(string leveljsn)
    {
        return FromJson(SimpleJSON.JSONNode.Parse(leveljsn));
    }

    /// <summary>
    ///  [On] 解析json数据，给关卡数据赋值 - 2
    /// </summary>
    /// <param name="leveljsn"></param>
    /// <returns></returns>
    public bool FromJson(JSONNode leveljsn)
    {
        //游戏模式解析
        var gameModeNode = leveljsn["game_mode"] != null ? leveljsn["game_mode"] : leveljsn["gm"];
        if (gameModeNode != null)
        {
            // The second character picks the grid type and the third the clue type; for example
            // "sht" gives Honeycomb with Theme.
            var gameModeString = gameModeNode.Value.ToLower();

            // Check the second character for "Honeycomb"
            if (gameModeString[1].ToString() == "h")
			{
				arrayType = CharArrayType.Honeycomb;
			}
            else
			{
				arrayType = CharArrayType.Square;
			}

            // Check the third character for clue type
            if (gameModeString[2].ToString() == "t")
			{
				clueType = ClueType.Theme;
			}
            else if (gameModeString[2].ToString() == "s")
			{
				clueType = ClueType.Saying;
			}
            else
			{
				clueType = ClueType.None;
			}
        }
        var queneNode = leveljsn["queue"] != null ? leveljsn["queue"] : leveljsn["q"];
        if (queneNode == null)
        {
            return false;
        }
        // 根据map大小对trace进行分割与seg
        queue = queneNode.Value.Trim('"');
        mapSize = (int)Mathf.Sqrt(queue.Length);
        if (mapSize * mapSize != queue.Length)
        {
            mapSize = 0;
            return false;
        }
        var mapSizeNode = leveljsn["map_size"] != null ? leveljsn["map_size"] : leveljsn["ms"];
        //Load map_size
        int ncolumns = 0; int nrows = 0;
        if (mapSizeNode != null)
        {
            // map_size has the form "columns|rows", so "6|5" gives 6 columns and 5 rows; with
            // fewer than two parts, or a part that does not parse, the values stay 0.
            var mapSizeSplits = mapSizeNode.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (mapSizeSplits.Length > 1)
            {
                int.TryParse(mapSizeSplits[0], out ncolumns);
                int.TryParse(mapSizeSplits[1], out nrows);
            }

        }
        //p.s. 从考虑兼容性出发，还是对map的长宽做个安全检查。不过注意，对于的内部的mapSize对应column!!!!
        else
        {
            ncolumns = mapSize;
            nrows = mapSize;
        }
        namedMapSize = new MapSize(ncolumns, nrows);
        
        // Read and process the "words_seq" node or "s" node
        var wordsSeqNode = leveljsn["words_seq"] != null ? leveljsn["words_seq"] : leveljsn["s"];
        if (wordsSeqNode != null)
        {
            // Each space-separated token is one answer word; punctuation inside it is kept in
            // wordsOrig but dropped from words.
            wordsOrig = wordsSeqNode.Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int wordCount = wordsOrig.Length;
            if (wordCount < 1)
            {
                return false;
            }
            // Copy the original words array to 'words', barring the punctuation
            words = new string[wordCount];
            charIndicesInOrig = new int[wordCount][];
            for (int i = 0; i < wordCount; i++)
            {
                words[i] = string.Empty;
                var wordInSeq = wordsOrig[i];
                var charWithoutPunc = new List<int>(); // Used to save the char index, attention that the "word char as letter" is not all the "char"
                for (int j = 0; j < wordInSeq.Length; j++)
                {
                    string singleChar = wordInSeq[j].ToString();
                    if (!PUNCTUATION_SET.Contains(singleChar))
                    {
                        words[i] += singleChar;
                        charWithoutPunc.Add(j);
                    }
                }
                if (words[i].Length > WORD_MAXI_LEN)
                {
                    return false;
                }
                charIndicesInOrig[i] = charWithoutPunc.ToArray();
            }
        }
        else
        {
            var wordsNode = leveljsn["words"] != null ? leveljsn["words"] : leveljsn["ws"];
            if (wordsNode != null)
            {
                int wordCount = wordsNode.Count;
                if (wordCount < 1)
                {
                    return false;
                }
                words = new string[wordCount];
                wordsOrig = new string[wordCount];
                charIndicesInOrig = new int[wordCount][];
                for (int i = 0; i < wordCount; i++)
                {
                    // The plain word list carries no punctuation handling, so each letter index
                    // maps to itself.
                    wordsOrig[i] = wordsNode[i].Value;
                    words[i] = wordsOrig[i];
                    charIndicesInOrig[i] = new int[wordsOrig[i].Length];
                    for (int j = 0; j < wordsOrig[i].Length; j++)
                    {
                        charIndicesInOrig[i][j] = j;
                    }
                    if (words[i].Length > WORD_MAXI_LEN)
                    {
                        return false;
                    }
                }
            }
        }
        //trace解析
        var rawtrace = leveljsn["trace"] != null ? leveljsn["trace"] : leveljsn["t"];
        if (rawtrace != null)
        {
            // Strips one leading '[', one trailing ']' and then every trailing '#': "[abc##]"
            // becomes "abc".
            string value = rawtrace.Value;
            if (value.StartsWith("["))
            {
                value = value.Substring(1);
            }
            if (value.EndsWith("]"))
            {
                value = value.Substring(0, value.Length - 1);
            }
            while (value.EndsWith("#"))
            {
                value = value.Substring(0, value.Length - 1);
            }

            trace = value;
        }
        return true;
    }

	/// <summary>
    /// [On] 导出json值为该类型
    /// </summary>
    /// <returns></returns>
    public JSONNode ToJson()
    {
        // Only queue and words are written; game mode, map_size and trace are not, so they do not
        // survive a round trip through this JSON.
        JSONNode jsn = JSONNode.Parse("{}");
        jsn["queue"] = queue;
        for (int i = 0; words != null && i < words.Length; i++)
        {
            jsn["words"][i] = words[i];
        }
        return jsn;
    }

    /// <summary>
    /// [Add] 重写toString()
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return ToJson().ToString();
    }
}

[Serializable]
public class MapSize
{
    public int column;
    public int row;

    /// <summary>
    /// 多字段初始化方法
    /// </summary>
    /// <param name="colum"></param>
    /// <param name="row"></param>
    public MapSize(int colum = 0, int row = 0)
    {
        this.column = colum;
        this.row = row;
    }

    public int product
    {
        get
        {
            return this.column * this.row;
        }
    }

    public int min
    {
        get
        {
            return Mathf.Min(this.column, this.row);
        }
    }

    public int max
    {
        get
        {
            return Mathf.Max(this.column, this.row);
        }
    }
	// 为了支持 Dictionary 拓展的方法
	public override bool Equals(object obj)
    {
        // Equality uses column and row only, matching GetHashCode, so equal sizes collide as
        // dictionary keys.
        if (obj == null)
		{
			return false;
		}
        // The exact type must match, so an instance of a subclass never equals a MapSize.
        if (GetType() != obj.GetType())
		{
			return false;
		}

        var mapSize = (MapSize)obj;
        return (row == mapSize.row) && (column == mapSize.column);
    }

    public override int GetHashCode()
    {
        // For example column 5 and row 4 hash to 159.
        return column * 31 + row;
    }
}

// Record of a level
public class LevelRecord
{
    public string valueString;  // Format: "q_hinted1_hinted2_....._hintedN_revealed1_revealed2_....._revealedN
    public int[] hinted;        // All hinted, not all ''filled''
    public bool[] revealed;     // The letter status regarding whether be revealed (by pressing I)
    public bool isHintSolved;   // Done: cleared letters by pressing the light bulb
    public bool isSolved;       // Whether having got the correct solution
	public LevelRecord()
	{
	}
    public int GetHintedCount
    {
        get
        {
            // Sums the hint values per letter; hinted must be set before reading this.
            int result = 0;
            for (int i = 0; i < hinted.Length; i++)
            {
                result += hinted[i];
            }
            return result;
        }
    }
    public override string ToString()
    {
        // With hinted 2,0, revealed true,false, isHintSolved false and isSolved true, this gives
        // "q_2_0_1_0_0_1".
        string finalStr = "q";
        for (int i = 0; i < hinted.Length; i++)
        {
            finalStr += "_" + hinted[i].ToString();
        }
        for (int i = 0; i < revealed.Length; i++)
        {
            finalStr += "_" + (revealed[i]?"1":"0");
        }
        finalStr += "_" + (isHintSolved ? "1" : "0");
        finalStr += "_" + (isSolved ?"1":"0");
        return finalStr;
    }
}
