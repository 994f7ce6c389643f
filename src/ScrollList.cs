using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Hexagon
{
    /// <summary>
    /// A vertical list with one row per item. Each row is made from RowPrefab and handed, with its
    /// item, to OnItemChanged to be drawn; setting Items rebuilds the rows.
    /// </summary>
    public class ScrollList : MonoBehaviour
    {
        public delegate void ItemChangedHandler(GameObject row, object item);

        public GameObject RowPrefab;
        public float RowHeight = 1f;
        public ItemChangedHandler OnItemChanged;

        private IList _items = new List<object>();
        private readonly List<GameObject> _rows = new List<GameObject>();

        public IList Items
        {
            get { return _items; }
            set
            {
                _items = value ?? new List<object>();
                Refresh();
            }
        }

        private void Refresh()
        {
            foreach (GameObject row in _rows)
            {
                Destroy(row);
            }
            _rows.Clear();

            for (int i = 0; i < _items.Count; i++)
            {
                GameObject row = RowPrefab != null ? Instantiate(RowPrefab) : new GameObject("Row");
                row.name = "Row" + i;
                row.transform.SetParent(transform, false);
                row.transform.localPosition = new Vector3(0, -i * RowHeight, 0);
                row.SetActive(true);
                _rows.Add(row);

                if (OnItemChanged != null)
                {
                    OnItemChanged(row, _items[i]);
                }
            }
        }
    }
}
