/*
 * Holds a named basket of symbols together with grid view settings: which optional columns are
 * shown, and the sort column and direction.
 */
using System;
using Xceed.Grid;

namespace CALRIRIX.WatchlistPro
{
    /// <summary>
    /// Marks the type for runtime serializers, which write all five private fields.
    /// </summary>
    [Serializable]
    public class TradeBasket
    {
        /// <summary>
        /// The array itself is stored and returned, with no copy, so callers' changes alter this
        /// basket.
        /// </summary>
        public bool[] OptionalColumnVisibles
        {
            get { return m_OptionalColumnVisibles; }
            set { m_OptionalColumnVisibles = value; }
        }

        /// <summary>
        /// Stays null until it is set.
        /// </summary>
        public string OptionalSortColumn
        {
            get { return m_SortColumn; }
            set { m_SortColumn = value; }
        }

        public bool OptionalSortOrder
        {
            get { return m_SortOrder; }
            set { m_SortOrder = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string[] Symbols
        {
            get { return m_Symbols; }
            set { m_Symbols = value; }
        }

        private string[] m_Symbols;
        private string m_Name;
        private bool[] m_OptionalColumnVisibles;
        private string m_SortColumn;
        private bool m_SortOrder;
    }
}
