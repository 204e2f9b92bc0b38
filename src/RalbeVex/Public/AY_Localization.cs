using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Texts of the language category Data/Localization/&lt;Language&gt;: one object per view name,
    /// "Common" for GetText and "AY" for AY_LocalizationForAY. A missing text gives defaultText,
    /// or the key when there is no default.
    /// </summary>
    public static class AY_Localization
    {
        public static string Language
        {
            get { return "en"; }
        }

        public static void InitLanguage()
        {
            AY_Data.AddResourceCategory(Language, "Data/Localization/" + Language);
        }

        public static string GetText(string key, string defaultText = null)
        {
            return GetViewText("Common", key, defaultText);
        }

        public static string GetViewText(string viewName, string key, string defaultText = null)
        {
            InitLanguage();
            JSONNode node = AY_Data.GetJsonNode(Language, viewName)[key];
            if (node == null)
            {
                return defaultText ?? key;
            }
            return node.Value;
        }
    }

    public static class AY_LocalizationForAY
    {
        public static string GetText(string key)
        {
            return AY_Localization.GetViewText("AY", key);
        }
    }
}
