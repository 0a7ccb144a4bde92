using System;
using UnityEngine;
using UnityEngine.UI;

namespace WELROFEN.Model
{
    /// <summary>
    /// A heart of the drag mini game. It sits on the "Heart" child of the prefab root, beside its
    /// Image, a UIElementDragger (which moves the root) and a Collider2D. When it begins to touch a
    /// heart of the other area it becomes fusable and reports itself through the callback.
    /// </summary>
    public class DragHeart : MonoBehaviour
    {
        /// <summary>
        /// AnimationController's heart sprites follow this order.
        /// </summary>
        public enum DragHeartColor
        {
            Pink,
            Blue,
            Yellow,
        }

        public DragHeartColor color;
        public bool isUp;
        public bool canFusion;

        private Action<DragHeart> callback;

        /// <summary>
        /// Sets the sprite, the colour (an index into DragHeartColor) and the area, for this heart
        /// and for the dragger on the same object.
        /// </summary>
        public void Init(Sprite sprite, int color, Action<DragHeart> callback, bool isUp)
        {
            GetComponent<Image>().sprite = sprite;
            this.color = (DragHeartColor)color;
            this.callback = callback;
            this.isUp = isUp;
            canFusion = false;
            GetComponent<UIElementDragger>().isUp = isUp;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            DragHeart otherHeart = other.GetComponent<DragHeart>();
            if (otherHeart == null || otherHeart.isUp == isUp)
            {
                return;
            }

            canFusion = true;
            if (callback != null)
            {
                callback(this);
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            DragHeart otherHeart = other.GetComponent<DragHeart>();
            if (otherHeart != null && otherHeart.isUp != isUp)
            {
                canFusion = false;
            }
        }
    }
}
