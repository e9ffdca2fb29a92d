/*
 * Flashes a set of WinForms controls when a value changes. Start paints them white on blue (rise)
 * or red (fall or no change) and hooks Tick onto a shared timer. Tick unhooks itself after
 * MAX_TICKS ticks or the timeout, then repaints black with a colour chosen by the value's sign.
 * m_Complete records whether the handler is attached, so overlapping Starts never subscribe twice.
 * Nothing is painted until SetHighlightControls supplies controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CALRIRIX.Trigger {
  class Highlighter {
    public static readonly Color colBlue = Color.CornflowerBlue;
    public static readonly Color colRed = Color.Red;
    public static readonly Color colGreen = Color.FromArgb(0,200,0);    //light green

    private const int MAX_TICKS = 5;    //arbitrary - how many cycles for highlighter to last
    private const double TIMEOUT_PERIOD = 1300;     //arbitrary too - ms - but this is really defensive here!

    private Color m_BackColor;
    private Color m_ForeColor;
    private bool m_Complete;
    private bool m_RequiresDraw = true;
    private int m_TickCount;
    private IEnumerable<Control> m_Controls;

    private DateTime m_Timeout;
    private System.Windows.Forms.Timer m_Timer;

    public Highlighter(System.Windows.Forms.Timer timer)
    {
      m_Timer = timer;
      // Starting complete lets the first Start attach the handler.
      m_Complete = true;
      m_RequiresDraw = false;
    }

    public void Start(double oldValue, double newValue) {
      if (m_Timer == null) return;
      // Equal values count as a fall, so 3 to 3 flashes red.
      m_BackColor = newValue > oldValue ? colBlue : colRed;
      // For example, a newValue of 0 gives green and -2 gives red.
      m_ForeColor = (newValue > 0) ? colBlue : (newValue == 0) ? colGreen : colRed;
      m_RequiresDraw = true;
      m_TickCount = 0;
      // A restart mid-flash resets the tick count but keeps the first timeout.
      if(m_Complete) {
        m_Timer.Tick += Tick;
        m_Timeout = DateTime.Now + TimeSpan.FromMilliseconds(TIMEOUT_PERIOD);
      }
      m_Complete = false;
      DrawHighlight();
    }

    //to be passed in controls to highlight
    public void SetHighlightControls(IEnumerable<Control> controls)
    {
      m_Controls = controls;
    }

    // sets color
    public void SetDefaultColour(double netChange)
    {
      // NaN shows as WhiteSmoke.
      m_ForeColor = double.IsNaN(netChange) ? Color.WhiteSmoke : netChange > 0 ? colBlue : netChange == 0 ? colGreen : colRed;
    }

    // applies the default fore colour to the controls when no highlight is running
    public void DisplayDefault()
    {
      if (m_Controls == null) return;
      // While flashing, the new colour waits and is applied when the flash completes.
      if (!m_Complete) return;

      foreach(Control c in m_Controls)
        c.ForeColor = m_ForeColor;
    }

    public void Stop() {
      if (!m_Complete) {
        m_Timer.Tick -= Tick;
        m_RequiresDraw = true;

        //this puts it into complete state where it'll be set only when restarted.
        m_TickCount = MAX_TICKS;
        m_Complete = true;
      }

      // If already complete and drawn, m_RequiresDraw is false and this repaints nothing.
      DrawHighlight();
    }

    private void DrawHighlight() {
      if (!m_RequiresDraw) return;
      if (m_Controls == null) return;
      if(m_Complete) {
        foreach(Control c in m_Controls) {
          c.BackColor = Color.Black;
          c.ForeColor = m_ForeColor;
        }
        m_RequiresDraw = false;
      }
      else {
        foreach(Control c in m_Controls) {
          c.BackColor = m_BackColor;
          c.ForeColor = Color.White;
        }
        m_RequiresDraw = false;
      }
    }

    private void Tick(object sender, EventArgs e) {
      m_TickCount++;
      // The timeout ends the flash even when ticks arrive slowly.
      if(m_TickCount >= MAX_TICKS || m_Timeout <= DateTime.Now) {
        m_Timer.Tick -= Tick;
        m_RequiresDraw = true;
        m_Complete = true;
        DrawHighlight();
      }
    }
  }
}
