/*
 * Event arguments carrying an exception to handlers, with a generic exception substituted when
 * null is passed.
 */
using System;

namespace L2AutoTrade
{
	public class ExceptionEvArgs : EventArgs
	{
		private Exception m_ex;
		public ExceptionEvArgs(Exception ex)
		{
			// Replacing null here means the Exception property never returns null.
			if(ex == null)
			{
				m_ex = new Exception("Unknown exception");
			}
			else
			{
				m_ex = ex;
			}
		}

		public Exception Exception
		{
			get	{return m_ex;}
		}
	}
}
