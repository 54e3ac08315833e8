/*
 * Recycles objects of T through a queue. New hands out a queued instance or, when the queue is
 * empty, creates one and raises Capacity by one; Return puts an item back. The optional newRoutine
 * runs on every item New hands out, and also on each item preallocated by the allocating
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace ResourcePool
{
    public class Pool<T> where T : class, new()
    {
        Queue<T> queue;
        Action<T> newRoutine;
        int capacity;

        public int Capacity
        {
            get { return capacity; }
        }

        public Queue<T> Queue
        {
            get { return queue; }
        }

        public Pool(int capacity)
        {
            queue = new Queue<T>(capacity);
            this.capacity = capacity;
        }

        public Pool(Action<T> newRoutine, int capacity, bool allocate)
        {
            this.newRoutine = newRoutine;
            queue = new Queue<T>(capacity);
            this.capacity = capacity;

            if (allocate == true)
            {
                for (int i = 0; i < capacity; i++)
                {
                    T t = new T();
                    queue.Enqueue(t);

                    if (this.newRoutine != null) this.newRoutine(t);
                }
            }
        }

        /// <summary>
        /// Capacity starts at 0 here and grows only as New creates objects.
        /// </summary>
        public Pool()
        {
            queue = new Queue<T>();
        }

        public Pool(Action<T> newRoutine)
            : this()
        {
            this.newRoutine = newRoutine;
        }

        public int Count
        {
            get { return queue.Count; }
        }

        public T New(string id)
        {
            T item;

            bool allocated = queue.Count == 0;

            item = (queue.Count > 0) ? queue.Dequeue() : new T();

            // Capacity thus counts every object the pool has created; after preallocating 2 and
            // three New calls without a Return, it is 3.
            if (allocated == true) this.capacity++;

            if (newRoutine != null) newRoutine(item);

            return item;
        }

        public void Return(T item)
        {
            // Nothing checks for duplicates or for items from elsewhere; returning the same item
            // twice lets two later New calls hand out the same object.
            queue.Enqueue(item);
        }
    }
}
