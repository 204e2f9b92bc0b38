namespace RalbeVex.Public
{
    /// <summary>
    /// Item counts (the hints are the item "hint"), saved in the record "items".
    /// </summary>
    public static class AY_ItemMgr
    {
        private const string CATEG_ITEMS = "items";

        public static int GetItemCount(string itemId)
        {
            return AY_Data.GetInt(CATEG_ITEMS, itemId, 0);
        }

        public static void AddItem(string itemId, int count)
        {
            AY_Data.SetInt(CATEG_ITEMS, itemId, GetItemCount(itemId) + count, true);
        }

        /// <summary>
        /// Never goes below zero.
        /// </summary>
        public static void ConsumeItem(string itemId, int count)
        {
            int left = GetItemCount(itemId) - count;
            AY_Data.SetInt(CATEG_ITEMS, itemId, left < 0 ? 0 : left, true);
        }
    }
}
