/*
 * Key names for remotely tunable app parameters, each paired with a fallback value stored as text.
 * GetDefault looks up a key's default and, when the caller asks for int or float, parses it. For
 * any other type it casts the raw string. Compound defaults such as "3,6,9" or "0|1" are returned
 * as they are for callers to split. Every key constant has an entry in the table.
 */
using System.Collections.Generic;
using RalbeVex.Public;

public abstract class ParamsUtils
{
    public const string NT_GIFT_HINT = "nt_gift_hint";
    public const string QU_ENABLE = "qu_enable";
    public const string QU_REWARD = "qu_reward";
    public const string DP_NT_T = "dp_nt_t";
    public const string SOL_COST_HINT = "sol_cost_hint";
    public const string NT_REQSHOWN_VER = "nt_reqshown_ver";
    public const string REQ_RATE_PACKS = "req_rate_packs";
    public const string REQ_NT_LEVEL = "req_nt_level";
    public const string TUTORIAL_LEVELS = "tutorial_levels";
    public const string TUTOR_REWARD_HINT = "tutor_reward_hint";
    public const string DAILY_REWARD_HINT = "daily_reward_hint";
    public const string PRAC_REWARD_HINT = "prac_reward_hint";
    public const string PP_REWARD_PER = "pp_reward_per";
    public const string BONUS_VAD_ON = "bonus_vad_on";
    public const string BONUS_TYPE = "bonus_type";
    public const string DAILY_REFRESH_TIME = "daily_refresh_time";

    private static Dictionary<string, string> defaultVal = new Dictionary<string, string>
    {
        {NT_GIFT_HINT, "1"},
        {QU_ENABLE, "1"},
        {QU_REWARD, "10"} ,
        {DP_NT_T, "22:00"},
        {NT_REQSHOWN_VER, "90-90"},
        {REQ_RATE_PACKS, "3,6,9,12,18,25,30"},
        {REQ_NT_LEVEL, "5"},
        {TUTORIAL_LEVELS, string.Empty} ,
        {SOL_COST_HINT, "1"},
        {TUTOR_REWARD_HINT, "10"},
        {DAILY_REWARD_HINT, "0|0|0|0"},
        {PRAC_REWARD_HINT, "0|1"} ,
        {PP_REWARD_PER, "999-1"},
        {BONUS_VAD_ON, "1"}, 
        {BONUS_TYPE, "1"}, 
        {DAILY_REFRESH_TIME, "22:00"}
    };

    public static T GetDefault<T>(string key)
    {
        // A key missing from the table throws KeyNotFoundException.
        string str = defaultVal[key];

        if (typeof(T) == typeof(float))
        {
            float num;
            // Parsing uses the current culture. On failure the result is 0.
            float.TryParse(str, out num);
            return (T)(object)num;
        }

        if (typeof(T) == typeof(int))
        {
            int num;
            // Compound values do not parse. For example, GetDefault<int>(DAILY_REWARD_HINT) reads
            // "0|0|0|0" and returns 0.
            int.TryParse(str, out num);
            return (T)(object)num;
        }

        // The string is returned as it is. Asking for any type other than string, int or float,
        // such as bool, throws InvalidCastException.
        return (T)(object)str;
    }
}
