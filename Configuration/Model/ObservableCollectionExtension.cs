/*
 * Extension helpers for ObservableCollection: AddRange appends items one at a time, and Find does
 * a linear search from the start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Beldevo.Model
{
    /// <summary>
    /// ObservableCollection 扩展方法
    /// </summary>
    public static class ObservableCollectionExtension
    {
        /// <summary>
        /// 批量添加
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                // Each Add raises its own CollectionChanged event, so adding n items gives n
                // notifications.
                collection.Add(item);
            }
        }

        /// <summary>
        /// 查找第一个满足条件的元素，没有则返回默认值
        /// </summary>
        public static T Find<T>(this ObservableCollection<T> collection, Predicate<T> match)
        {
            foreach (T item in collection)
            {
                if (match(item))
                {
                    return item;
                }
            }
            // For reference types this is null, so a miss cannot be told apart from a stored null
            // or default element.
            return default(T);
        }
    }
}
