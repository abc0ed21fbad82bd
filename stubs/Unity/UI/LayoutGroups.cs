// Stand-in for Unity's UnityEngine.UI layout groups: they place their active children one after another.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        protected override void OnEnable()
        {
            Arrange();
        }

        /// <summary>
        /// Children are placed every frame from zero with no padding, spacing, alignment or child
        /// sizing, all of which Unity's layout groups apply.
        /// </summary>
        private void LateUpdate()
        {
            Arrange();
        }

        // Sets each active child's local position (x to the right, y downward from 0).
        private void Arrange()
        {
            var children = new List<RectTransform>();
            foreach (Transform child in transform)
                if (child is RectTransform rt && child.gameObject.activeSelf) children.Add(rt);
            float offset = 0f;
            for (int i = 0; i < children.Count; i++)
            {
                Vector2 pos = Place(i, children[i], ref offset);
                children[i].localPosition = new Vector3(pos.x, pos.y, children[i].localPosition.z);
            }
        }

        protected abstract Vector2 Place(int index, RectTransform child, ref float offset);
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
        protected override Vector2 Place(int index, RectTransform child, ref float offset)
        {
            var pos = new Vector2(offset, 0f);
            offset += child.sizeDelta.x;
            return pos;
        }
    }

    public class VerticalLayoutGroup : LayoutGroup
    {
        protected override Vector2 Place(int index, RectTransform child, ref float offset)
        {
            var pos = new Vector2(0f, 0f - offset);
            offset += child.sizeDelta.y;
            return pos;
        }
    }

    // Fixed column count: constraintCount cells per row.
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] private int m_ConstraintCount = 2;
        [SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);

        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = Mathf.Max(1, value); }

        /// <summary>
        /// Columns are always fixed here and children keep their own size, while Unity's grid
        /// defaults to a flexible constraint and resizes children to the cell size.
        /// </summary>
        protected override Vector2 Place(int index, RectTransform child, ref float offset)
        {
            int count = Mathf.Max(1, m_ConstraintCount);
            return new Vector2(index % count * m_CellSize.x, -(index / count) * m_CellSize.y);
        }
    }
}
