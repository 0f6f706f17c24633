/*
 * Lets a List act as a FIFO queue: Enqueue appends at the end, Peek returns the front or null when
 * empty, and Dequeue removes the front.
 */
using System.Collections.Generic;

namespace Match3Engine.Utility
{
    public static class ListToQueueExtension
    {
        /// <summary>
        /// Null doubles as the empty signal, so a null stored at the front is returned but stays in
        /// the list.
        /// </summary>
        public static T Dequeue<T>(this List<T> list) where T : class
        {
            T item = Peek(list);
            if (item != null)
            {
                list.RemoveAt(0);
            }
            return item;
        }

        public static void Enqueue<T>(this List<T> list, T item) where T : class
        {
            list.Add(item);
        }

        public static T Peek<T>(this List<T> list) where T : class
        {
            return list.Count > 0 ? list[0] : null;
        }
    }
}
