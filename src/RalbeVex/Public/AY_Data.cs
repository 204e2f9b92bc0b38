/*
 * Keeps one parsed JSON tree per category in static caches and sends every get and set through
 * GetRoot. GetRoot decides by registration whether a category comes from Resources or from a
 * record file. Once a tree is cached, reads never touch disk again. Set calls change the cached
 * tree in place, and only Save writes it back. AddResourceCategory must run before a category's
 * first use, or the name is treated as a record.
 */
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// Categories of JSON. A resource category is read-only and read from Resources on first use.
    /// Every other category is a saved record, kept as &lt;persistentDataPath&gt;/&lt;category&gt;.json,
    /// loaded on first use and written when a Set call passes save or Save is called.
    /// </summary>
    public static class AY_Data
    {
        /// <summary>
        /// Maps a category to its Resources path; being in this map is what makes a category
        /// read-only.
        /// </summary>
        private static Dictionary<string, string> resourcePaths = new Dictionary<string, string>();
        private static Dictionary<string, JSONNode> resources = new Dictionary<string, JSONNode>();
        private static Dictionary<string, JSONNode> records = new Dictionary<string, JSONNode>();
        // The folder the loaded records came from. When persistentDataPath changes (a test's fresh
        // save folder), the records are read again from the new folder.
        private static string recordsDir;

        public static void AddResourceCategory(string category, string resourcePath)
        {
            string oldPath;
            // Registering the same path again keeps the parsed tree; a new path drops it, so the
            // next read loads the new asset.
            if (resourcePaths.TryGetValue(category, out oldPath) && oldPath == resourcePath)
            {
                return;
            }
            resourcePaths[category] = resourcePath;
            resources.Remove(category);
        }

        private static JSONNode GetRoot(string category)
        {
            JSONNode root;
            string resourcePath;
            if (resourcePaths.TryGetValue(category, out resourcePath))
            {
                if (!resources.TryGetValue(category, out root))
                {
                    TextAsset asset = Resources.Load<TextAsset>(resourcePath);
                    // A missing asset still caches an empty object, so Resources.Load is not tried
                    // again for that category until its path changes.
                    root = asset != null ? JSONNode.Parse(asset.text) : JSONNode.Parse("{}");
                    resources[category] = root;
                }
                return root;
            }

            if (recordsDir != Application.persistentDataPath)
            {
                recordsDir = Application.persistentDataPath;
                // This drops every loaded record, including values set without save, so those
                // values are never written.
                records.Clear();
            }
            if (!records.TryGetValue(category, out root))
            {
                string text = AY_File.ReadText(GetRecordPath(category));
                // A missing or empty file reads as an empty object; nothing reaches disk until
                // Save.
                root = string.IsNullOrEmpty(text) ? JSONNode.Parse("{}") : JSONNode.Parse(text);
                records[category] = root;
            }
            return root;
        }

        private static string GetRecordPath(string category)
        {
            return Path.Combine(Application.persistentDataPath, category + ".json");
        }

        public static JSONNode GetJsonNode(string category, string key = null)
        {
            JSONNode root = GetRoot(category);
            return key == null ? root : root[key];
        }

        public static int GetInt(string category, string key, int defaultValue)
        {
            JSONNode node = GetRoot(category)[key];
            // A missing key gives a node equal to null under SimpleJSON's equality, so the default
            // is returned; a stored JSON null gives the default too.
            return node == null ? defaultValue : node.AsInt;
        }

        public static bool GetBool(string category, string key, bool defaultValue)
        {
            JSONNode node = GetRoot(category)[key];
            return node == null ? defaultValue : node.AsBool;
        }

        public static string GetString(string category, string key, string defaultValue)
        {
            JSONNode node = GetRoot(category)[key];
            return node == null ? defaultValue : node.Value;
        }

        public static void SetInt(string category, string key, int value, bool save)
        {
            SetJsonNode(category, key, value, save);
        }

        public static void SetFloat(string category, string key, float value, bool save)
        {
            SetJsonNode(category, key, value, save);
        }

        public static void SetBool(string category, string key, bool value, bool save)
        {
            SetJsonNode(category, key, value, save);
        }

        public static void SetString(string category, string key, string value, bool save)
        {
            SetJsonNode(category, key, value, save);
        }

        public static void SetJsonNode(string category, string key, JSONNode value, bool save)
        {
            // For a resource category the change stays only in the cached tree, since Save returns
            // early for it.
            GetRoot(category)[key] = value;
            if (save) Save(category);
        }

        /// <summary>
        /// Writes a saved record to its file. Resource categories are never written.
        /// </summary>
        public static void Save(string category)
        {
            if (resourcePaths.ContainsKey(category))
            {
                return;
            }
            AY_File.WriteText(GetRecordPath(category), GetRoot(category).ToString());
        }
    }
}
