/*
 * Holds the one-click dealing mode and an account number. DAY mode enables one-click dealing and
 * supplies a ladder title suffix, while the default OFF mode reports disabled and an empty suffix.
 */
using System;

namespace CALRIRIX.Futures.Controls
{
    public class FuturesOneClickDealing
    {
        public enum EOneClickMode { DAY, OFF };

        private EOneClickMode m_mode = EOneClickMode.OFF;
        public EOneClickMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public string TitleText
        {
            get { return m_mode == EOneClickMode.DAY ? " - Ladder (Limit Day)" : ""; }
        }

        public bool Enabled
        {
            get { return (m_mode == EOneClickMode.DAY); }
        }

        private string m_accountManagerount_number = String.Empty;

        public string AccountNumber
        {
            get { return m_accountManagerount_number; }
            set { m_accountManagerount_number = value; }
        }

    }
}
