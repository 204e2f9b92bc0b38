/*
 * Creates one prefab instance per added item and places it at a fixed row offset under the content
 * transform. Each instance gets a GridItem carrying the caption, description, interactable flag
 * and args. Items keep their add order, which gives each its index and position, and ScrollTo
 * reverses that mapping to move the content. Enter animations scale items up from zero through
 * AY_Tween.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SYVORIX.AY_GridView;

namespace RalbeVex.Public.UnityCS
{
    /// <summary>
    /// A scrolling list of item views, one per AddItem, built from the item prefab under the
    /// content transform, one cell height apart.
    /// </summary>
    public class AY_GridView : MonoBehaviour
    {
        public class GridItem : global::SYVORIX.AY_GridView.GridItem { }

        public class GridItemEvent : UnityEvent<GridItem> { }

        [SerializeField]
        private GameObject m_ItemPrefab;
        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private float m_CellHeight = 300;

        private readonly GridItemEvent m_OnItemPointerClick = new GridItemEvent();
        private readonly List<AY_GridItemViewBase> items = new List<AY_GridItemViewBase>();

        public GridItemEvent onItemPointerClick
        {
            get { return m_OnItemPointerClick; }
        }

        /// <summary>When set, an item added from then on plays its enter animation.</summary>
        public bool autoItemEnterAnim { get; set; }

        public bool scrollEnabled { get; set; }

        public float alpha
        {
            get { return Group().alpha; }
            set { Group().alpha = value; }
        }

        private RectTransform content
        {
            // Without an assigned content, items go under this object's own transform, which must
            // then be a RectTransform for the cast to work.
            get { return m_Content != null ? m_Content : (RectTransform)transform; }
        }

        /// <summary>
        /// Removes the items.
        /// </summary>
        public void Init()
        {
            foreach (AY_GridItemViewBase view in items) Destroy(view.gameObject);
            // Destroy takes effect at the end of the frame, but the list is emptied at once, so
            // the next AddItem starts again at index 0.
            items.Clear();
        }

        public void AddItem(string caption, string desc, Sprite icon, bool interactable, object args)
        {
            GridItem item = new GridItem();
            // The index is the count before adding: the third item gets index 2 and, with a 300
            // cell height, sits at y -600.
            item.itemIndex = items.Count;
            item.caption = caption;
            item.desc = desc;
            item.interactable = interactable;
            item.args = args;

            GameObject go = Instantiate(m_ItemPrefab);
            go.name = m_ItemPrefab.name + item.itemIndex;
            RectTransform rt = (RectTransform)go.transform;
            rt.SetParent(content, false);
            rt.anchoredPosition = new Vector2(0, -item.itemIndex * m_CellHeight);
            // The prefab must carry an AY_GridItemViewBase; without one, view is null and
            // CommitData throws.
            AY_GridItemViewBase view = go.GetComponent<AY_GridItemViewBase>();
            items.Add(view);
            view.CommitData(this, item);
            if (autoItemEnterAnim) PlayEnterAnim(view, 0);
        }

        /// <summary>
        /// Scrolls the content so the item at index (clamped to the items) is at the top.
        /// </summary>
        public void ScrollTo(int index)
        {
            // Example: index 7 with 5 items clamps to 4 and moves the content up 1200 at 300 per
            // cell. With no items, Min gives -1 and Max brings it back to 0.
            index = Mathf.Max(0, Mathf.Min(index, items.Count - 1));
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, index * m_CellHeight);
        }

        public void PlayItemsEnterAnim()
        {
            // Each item starts 0.03 s after the one before it, so the tenth item (index 9) starts
            // at 0.27 s.
            for (int i = 0; i < items.Count; i++) PlayEnterAnim(items[i], i * 0.03f);
        }

        private void PlayEnterAnim(AY_GridItemViewBase view, float delay)
        {
            view.transform.localScale = Vector3.zero;
            AY_Tween.ScaleTo(view.gameObject, AY_Tween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 0.3f, "delay", delay,
                "easetype", AY_Tween.EaseType.easeOutBack));
        }

        private CanvasGroup Group()
        {
            CanvasGroup group = GetComponent<CanvasGroup>();
            // The first read or write of alpha adds a CanvasGroup when the object has none.
            return group != null ? group : gameObject.AddComponent<CanvasGroup>();
        }
    }
}
