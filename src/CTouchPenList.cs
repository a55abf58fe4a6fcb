/*
 * Keeps touch pens both in a dictionary keyed by CTouchPen._ID and in a list that preserves
 * insertion order, so pens can be found by key or by position. Add, Clear and both Remove
 * overloads update the two collections together, and the two-argument indexer creates and adds a
 * pen the first time its key is seen.
 */
using System;
using System.Collections.Generic;

namespace ZenraNor
{
    public class CTouchPenList
    {
        Dictionary<string, CTouchPen> penDic = new Dictionary<string, CTouchPen>();
        List<CTouchPen> TPenList = new List<CTouchPen>();

        
        /// <summary>
        ///  取得某筆資料
        /// </summary>
        public CTouchPen this[string key]	//讀取索引
        {
            get
            {
                // Throws KeyNotFoundException for an unknown key; ContainsKey or the two-argument
                // indexer avoid that.
                return penDic[key];
            }
        }

        /// <summary>
        ///  取得某筆資料，不存在時新增
        /// </summary>
        public CTouchPen this[string hSource, string dwID]	//讀取索引
        {
            get
            {
                // The key comes from CTouchPen.toID, and a missing pen is created and added, so
                // simply reading this indexer can grow the collection.
                string key = CTouchPen.toID(hSource, dwID);
                if (!ContainsKey(key))
                {
                    CTouchPen item = new CTouchPen(hSource, dwID);
                    Add(item);
                }
                return penDic[key];
            }
        }

        /// <summary>
        ///  取得第幾筆
        /// </summary>
        public CTouchPen this[int index]	//讀取索引
        {
            get
            {
                // Positions follow insertion order and shift down after a removal.
                return TPenList[index];
            }
        }

        /// <summary>
        ///  資料數
        /// </summary>
        public int Count
        {
            get
            {
                return TPenList.Count;
            }
        }

        public CTouchPenList()
        {
        }

        public void Add(CTouchPen ctp)
        {
            // A pen whose _ID is already present is ignored, which keeps the dictionary and the
            // list the same size.
            if (!penDic.ContainsKey(ctp._ID))
            {
                penDic.Add(ctp._ID, ctp);
                TPenList.Add(ctp);
            }

        }

        public bool ContainsKey(string key)
        {
            return penDic.ContainsKey(key);
        }

        public bool Contains(CTouchPen item)
        {
            return TPenList.Contains(item);
        }

        public void Clear()
        {
            penDic.Clear();
            TPenList.Clear();
        }

        public void Remove(string key)
        {
            CTouchPen item;
            // An unknown key leaves both collections unchanged.
            penDic.TryGetValue(key, out item);
            if (item != null)
            {
                penDic.Remove(key);
                TPenList.Remove(item);
            }
        }

        public void Remove(CTouchPen item)
        {
            if (TPenList.Contains(item))
            {
                penDic.Remove(item._ID);
                TPenList.Remove(item);
            }
        }
    }
}
