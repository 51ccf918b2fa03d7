// Stand-in for NoxLibrary.EasyPool<T> (NoxLibrary): a pool of components made on demand, handed out active and taken back inactive, reused in the order they were handed out.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NoxLibrary
{
    public class EasyPool<T> : IEnumerable<T> where T : Component
    {
        private readonly Func<T> create;
        private readonly List<T> inUse = new List<T>();
        private readonly Queue<T> free = new Queue<T>();

        public EasyPool(Func<T> create)
        {
            this.create = create;
        }

        // How many items are handed out.
        public int Count => inUse.Count;

        public T Get()
        {
            T item = null;
            while (item == null && free.Count > 0)
            {
                item = free.Dequeue();
            }
            if (item == null)
            {
                item = create();
            }
            item.gameObject.SetActive(true);
            inUse.Add(item);
            return item;
        }

        public void ReturnAll()
        {
            foreach (var item in inUse)
            {
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                    free.Enqueue(item);
                }
            }
            inUse.Clear();
        }

        // Destroys every item, handed out or not; the next Get makes new ones.
        public void Clear()
        {
            foreach (var item in inUse)
            {
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
            foreach (var item in free)
            {
                if (item != null)
                {
                    UnityEngine.Object.Destroy(item.gameObject);
                }
            }
            inUse.Clear();
            free.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return inUse.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
