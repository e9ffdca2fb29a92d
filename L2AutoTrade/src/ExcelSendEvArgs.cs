/*
 * Event arguments carrying a byte array message, exposed through the get-only Message property.
 */
using System;

namespace L2AutoTrade
{
    public class ExcelSendEvArgs : EventArgs
    {
        private Byte[] m_message;
        public ExcelSendEvArgs(Byte[] message)
        {
            m_message = message;
        }

        public Byte[] Message
        {
            get { return m_message; }
        }
    }
}
