using System;
using System.Collections;
using System.Collections.Generic;

namespace CALRIRIX.MainUI
{
    /// <summary>
    /// An entry of a history list: Key identifies it (e.g. a symbol), Value is what is shown.
    /// Serialized by Layout, so it stays a plain non-generic class.
    /// </summary>
    [Serializable]
    public class HistoryItem
    {
        private string m_Key;
        private string m_Value;

        public HistoryItem(string key, string value)
        {
            m_Key = key;
            m_Value = value;
        }

        public string Key
        {
            get { return m_Key; }
        }

        public string Value
        {
            get { return m_Value; }
        }

        public override string ToString()
        {
            return m_Value;
        }
    }

    /// <summary>
    /// Recently used entries, most recent first, with pinned entries kept ahead of them (in the order
    /// they were pinned). Adding an entry that is there already moves it to the front; past MaxSize the
    /// oldest unpinned entries are dropped, pinned ones are never dropped.
    /// </summary>
    public class HistoryList : IEnumerable<HistoryItem>
    {
        private readonly List<HistoryItem> m_Pinned = new List<HistoryItem>();
        private readonly List<HistoryItem> m_Unpinned = new List<HistoryItem>();
        private int m_MaxSize;

        public HistoryList(int maxSize)
        {
            m_MaxSize = maxSize;
        }

        public int MaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; Trim(); }
        }

        public int PinnedCount
        {
            get { return m_Pinned.Count; }
        }

        public int UnpinnedCount
        {
            get { return m_Unpinned.Count; }
        }

        public int Count
        {
            get { return m_Pinned.Count + m_Unpinned.Count; }
        }

        public void Add(HistoryItem item)
        {
            if (m_Pinned.Exists(i => i.Key == item.Key))
                return;
            m_Unpinned.RemoveAll(i => i.Key == item.Key);
            m_Unpinned.Insert(0, item);
            Trim();
        }

        public void Pin(HistoryItem item)
        {
            if (m_Unpinned.RemoveAll(i => i.Key == item.Key) > 0)
                m_Pinned.Add(item);
        }

        public void Unpin(HistoryItem item)
        {
            if (m_Pinned.RemoveAll(i => i.Key == item.Key) > 0)
            {
                m_Unpinned.Insert(0, item);
                Trim();
            }
        }

        public bool IsPinned(HistoryItem item)
        {
            return m_Pinned.Exists(i => i.Key == item.Key);
        }

        private void Trim()
        {
            while (m_Unpinned.Count > 0 && Count > m_MaxSize)
                m_Unpinned.RemoveAt(m_Unpinned.Count - 1);
        }

        public IEnumerator<HistoryItem> GetEnumerator()
        {
            foreach (HistoryItem item in m_Pinned.ToArray())
                yield return item;
            foreach (HistoryItem item in m_Unpinned.ToArray())
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
