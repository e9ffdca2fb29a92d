/*
 * Carries the trades of one symbol; TradeHandler puts a single trade in each.
 */
using System.Collections.Generic;

namespace CALRIRIX.Business.Pricing.Trades
{
  public class TradeUpdate
  {
    public TradeUpdate(string symbol, IEnumerable<Trade> trades)
    {
      Symbol = symbol;
      Trades = trades;
    }

    public string Symbol { get; }
    public IEnumerable<Trade> Trades { get; }
  }
}
