/*
 * Recycles instances of a single prefab. The constructor pre-creates size inactive copies, and
 * GetObject hands out the oldest stored copy, or a new instance when none is stored.
 * DestroyObjectPool deactivates an object and queues it at the back for reuse. ClearPool destroys
 * only stored copies, not ones handed out, and nulls the list, so any later call throws.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolsaVo
{
	public class PoolSystem
    {
        private List<GameObject> list;
        private GameObject prefab;
		public PoolSystem(int size, GameObject prefab)
        {
            this.list = new List<GameObject>();
            this.prefab = prefab;

            for (int i = 0; i < size; i++)
            {
                GameObject go = GameObject.Instantiate(this.prefab);
                go.SetActive(false);
                this.list.Add(go);
            }
        }

        public GameObject GetObject()
        {
            GameObject go;
            if (this.list.Count > 0)
            {
                // Taking from the front while returns go to the back gives first-in, first-out
                // reuse.
                go = this.list[0];
                this.list.RemoveAt(0);
            }
            else
            {
                go = GameObject.Instantiate(this.prefab);
            }
            go.SetActive(true);
            return go;
        }

        public void DestroyObjectPool(GameObject obj)
        {
            // Duplicates are not checked, so returning an object twice stores it twice.
            this.list.Add(obj);
            obj.SetActive(false);
        }

        public void ClearPool()
        {
            for (int i = this.list.Count - 1; i >= 0; i--)
            {
                GameObject obj = list[i];
                list.RemoveAt(i);
                Object.Destroy(obj);
            }
            this.list = null;
        }

    }
}
