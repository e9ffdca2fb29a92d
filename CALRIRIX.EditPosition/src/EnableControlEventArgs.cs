/*
 * Event data carrying one flag, fixed at construction and read-only afterwards, for handlers to
 * read.
 */
using System;

namespace CALRIRIX.EditPosition
{
    public class EnableControlEventArgs : EventArgs
    {
        private readonly bool _enable;

        public EnableControlEventArgs(bool enable)
        {
            this._enable = enable;
        }

        public bool Enable
        {
            get { return this._enable; }
        }
    }
}
