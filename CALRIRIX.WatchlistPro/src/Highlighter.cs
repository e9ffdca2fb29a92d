/*
 * Flashes five quote cells of one grid row (Bid, Ask, Net, Last and Change) when a price ticks,
 * then lets them settle. Start paints the cells with a back colour taken from the tick direction
 * and white text, and hooks Tick onto a shared WinForms timer. Tick ends the flash after five
 * timer ticks or 1300 ms, whichever comes first, and DrawHighlight then clears the back colour and
 * sets the text to the net-direction colour. Stop ends the flash at once, and KillHighlighter
 * detaches from both the timer and the row, after which nothing is drawn again.
 */
using System;
using System.Drawing;
using Xceed.Grid;
using CALRIRIX.VisualStyle.PreDefinedColours;

namespace CALRIRIX.WatchlistPro
{
	class Highlighter
	{
		/// <summary>
		/// Number of timer ticks after which the flash ends, whatever the time.
		/// </summary>
		private const int m_max_ticks = 5;
		/// <summary>
		/// Milliseconds after the first Start at which the flash ends, even if fewer than
		/// m_max_ticks ticks have arrived.
		/// </summary>
		private const double M_TIMEOUT_PERIOD = 1300;

		private CALRIRIX.WatchlistPro.Types.TickDirection m_netDirection;
		private CALRIRIX.WatchlistPro.Types.TickDirection m_tickDirection;
		
        private Color m_backColour;
        private readonly Color m_overlayColour;
        private Color m_foreColour;

        /// <summary>
        /// Set by every state change and cleared after a paint, so repeated DrawHighlight calls
        /// repaint the cells only once per change.
        /// </summary>
        bool m_requiresDraw = true;
		/// <summary>
		/// True when no flash is running; in that state Tick is not subscribed to the timer.
		/// </summary>
		bool m_complete;
		
		Xceed.Grid.DataRow m_Cells;
		private int m_tickCount;
        private DateTime m_timeout;
        private readonly System.Windows.Forms.Timer m_timer;

		public Highlighter(Xceed.Grid.DataRow cells, System.Windows.Forms.Timer timer)
		{
			m_Cells = cells;
		    m_timer = timer;
			m_complete = true;
			m_overlayColour = System.Drawing.Color.White;
			m_requiresDraw = false;
		}
        
        /// <summary>
        /// Begins or restarts a flash; a restart while one is running resets the tick count but
        /// keeps the earlier deadline.
        /// </summary>
        public void Start(CALRIRIX.WatchlistPro.Types.TickDirection netDirection, CALRIRIX.WatchlistPro.Types.TickDirection tickDirection)
        {
			m_tickDirection = tickDirection;
			m_netDirection = netDirection;
			
            // The back colour follows this tick: up gives the Buy colour, and still or down gives
            // Sell.
            m_backColour = (m_tickDirection == CALRIRIX.WatchlistPro.Types.TickDirection.DirectionUp) ? CALRIRIX.VisualStyle.PreDefinedColours.L2TradeColours.Buy : CALRIRIX.VisualStyle.PreDefinedColours.L2TradeColours.Sell;
            // The text colour left after the flash follows the net direction: up gives Buy, still
            // gives Neutral and down gives Sell.
            m_foreColour = (m_netDirection == CALRIRIX.WatchlistPro.Types.TickDirection.DirectionUp) ? CALRIRIX.VisualStyle.PreDefinedColours.L2TradeColours.Buy : ((m_netDirection == CALRIRIX.WatchlistPro.Types.TickDirection.DirectionStill) ? CALRIRIX.VisualStyle.PreDefinedColours.L2TradeColours.Neutral : CALRIRIX.VisualStyle.PreDefinedColours.L2TradeColours.Sell);
            m_requiresDraw = true;
			m_tickCount = 0;
			
            // Subscribing only when idle keeps Tick attached once; a second subscription would
            // count each timer tick twice and end the flash early.
            if (m_complete)
            {
                m_timer.Tick += Tick;
                m_timeout = DateTime.Now + TimeSpan.FromMilliseconds(M_TIMEOUT_PERIOD);
            }

            m_complete = false;
			
            DrawHighlight();
        }

        /// <summary>
        /// Leaves m_Cells null, so later Start, Stop or Tick calls paint nothing.
        /// </summary>
        public void KillHighlighter()
        {
            m_timer.Tick -= Tick;
            m_requiresDraw = true;
            m_tickCount = m_max_ticks;
            m_complete = false;
            m_Cells = null;
        }

        /// <summary>
        /// When already idle this only repaints if a change is still pending.
        /// </summary>
        public void Stop()
        {
            if (!m_complete)
            {
                m_timer.Tick -= Tick;
                m_complete = true;
                m_requiresDraw = true;
                m_tickCount = m_max_ticks;
            }
		
            DrawHighlight();
        }
        
        public void DrawHighlight()
        {
        	if(!m_requiresDraw) return;

            if(m_Cells == null) return;
            
        	// Finished state: the back colour returns to the grid default and the net-direction
        	// text colour stays.
        	if(m_complete)
            {
				((Xceed.Grid.GridElement)(m_Cells).Cells["Bid"]).ResetBackColor();
				((Xceed.Grid.GridElement)(m_Cells).Cells["Ask"]).ResetBackColor();
				((Xceed.Grid.GridElement)(m_Cells).Cells["Net"]).ResetBackColor();
				((Xceed.Grid.GridElement)(m_Cells).Cells["Last"]).ResetBackColor();
				((Xceed.Grid.GridElement)(m_Cells).Cells["Change"]).ResetBackColor();
				
				((Xceed.Grid.GridElement)(m_Cells).Cells["Bid"]).ForeColor = m_foreColour;
				((Xceed.Grid.GridElement)(m_Cells).Cells["Ask"]).ForeColor = m_foreColour;
				((Xceed.Grid.GridElement)(m_Cells).Cells["Net"]).ForeColor = m_foreColour;
				((Xceed.Grid.GridElement)(m_Cells).Cells["Last"]).ForeColor = m_foreColour;
				((Xceed.Grid.GridElement)(m_Cells).Cells["Change"]).ForeColor = m_foreColour;

                m_requiresDraw = false;	
        	}
            else
            {
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Bid"]).BackColor = m_backColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Ask"]).BackColor = m_backColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Net"]).BackColor = m_backColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Last"]).BackColor = m_backColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Change"]).BackColor = m_backColour;

                // While flashing, the text is white over the Buy or Sell back colour.
                Color newColour = m_overlayColour;

                ((Xceed.Grid.GridElement)(m_Cells).Cells["Bid"]).ForeColor = newColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Ask"]).ForeColor = newColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Net"]).ForeColor = newColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Last"]).ForeColor = newColour;
                ((Xceed.Grid.GridElement)(m_Cells).Cells["Change"]).ForeColor = newColour;
                
                m_requiresDraw = false;
            }
        }

        /// <summary>
        /// Timer handler; for example, with a 200 ms timer interval, five ticks (about 1000 ms) end
        /// the flash before the 1300 ms deadline.
        /// </summary>
        public void Tick(Object sender, EventArgs e)
        {
			m_tickCount++;
	
			if(m_tickCount >= m_max_ticks || m_timeout <= DateTime.Now)
			{
				// Detaching here means later timer ticks no longer reach this highlighter until
				// Start subscribes it again.
				m_timer.Tick -= Tick;
				m_requiresDraw = true;
				m_complete = true;
				DrawHighlight();
			}
		}
	}
}
