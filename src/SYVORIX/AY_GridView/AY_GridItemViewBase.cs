using UnityEngine;
using UnityEngine.EventSystems;
using SYVORIX.UIFrame;

namespace SYVORIX.AY_GridView
{
    /// <summary>
    /// The data of one grid entry, as AY_GridView.AddItem gave it.
    /// </summary>
    public class GridItem
    {
        public int itemIndex { get; internal set; }
        public string caption { get; internal set; }
        public string desc { get; internal set; }
        public bool interactable { get; internal set; }
        public object args { get; internal set; }
    }

    /// <summary>
    /// The root component of a grid item view: gets its GridItem through OnCommitData; a click on
    /// it, while interactable, raises the grid's onItemPointerClick.
    /// </summary>
    public class AY_GridItemViewBase : MonoBehaviour, IPointerClickHandler
    {
        internal RalbeVex.Public.UnityCS.AY_GridView grid;
        internal RalbeVex.Public.UnityCS.AY_GridView.GridItem item;

        protected bool interactable { get; set; }

        protected virtual void OnCommitData(GridItem item)
        {
            interactable = item.interactable;
        }

        internal void CommitData(RalbeVex.Public.UnityCS.AY_GridView grid, RalbeVex.Public.UnityCS.AY_GridView.GridItem item)
        {
            this.grid = grid;
            this.item = item;
            OnCommitData(item);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && AY_View.AcceptsClick(this)) grid.onItemPointerClick.Invoke(item);
        }
    }
}
