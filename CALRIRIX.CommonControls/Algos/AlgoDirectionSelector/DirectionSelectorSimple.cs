using System.Drawing;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.EnumTypes;

namespace CALRIRIX.CommonControls.Algos.AlgoDirectionSelector
{
  /// <summary>Buy and Sell buttons, one above the other; a click chooses that direction (again: none).</summary>
  public class DirectionSelectorSimple : UserControl
  {
    private readonly Button m_Buy = new Button { Name = "buy", Text = "BUY", Dock = DockStyle.Top, Height = 40, FlatStyle = FlatStyle.Flat };
    private readonly Button m_Sell = new Button { Name = "sell", Text = "SELL", Dock = DockStyle.Bottom, Height = 40, FlatStyle = FlatStyle.Flat };
    private TradeDirection m_Direction = TradeDirection.None;

    public event MethodInvoker ValueChanged;

    public DirectionSelectorSimple()
    {
      Controls.Add(m_Buy);
      Controls.Add(m_Sell);
      m_Buy.Click += (s, e) => Direction = Direction == TradeDirection.Buy ? TradeDirection.None : TradeDirection.Buy;
      m_Sell.Click += (s, e) => Direction = Direction == TradeDirection.Sell ? TradeDirection.None : TradeDirection.Sell;
    }

    public TradeDirection Direction
    {
      get { return m_Direction; }
      set
      {
        if (m_Direction == value)
          return;
        m_Direction = value;
        m_Buy.BackColor = value == TradeDirection.Buy ? Color.RoyalBlue : Color.DimGray;
        m_Sell.BackColor = value == TradeDirection.Sell ? Color.Firebrick : Color.DimGray;
        ValueChanged?.Invoke();
      }
    }
  }
}
