/*
 * Declares an instrument-change callback type and two enums, one for stock status and one for tick
 * direction.
 */
using CALRIRIX.Business;

namespace CALRIRIX.WatchlistPro.Types
{
    public delegate void InstrumentChangedNotifier(InstrumentDefinitionClass newInstrument, InstrumentDefinitionClass oldInstrument, StockElement element, bool subscribe);
    public enum StockStatus { Invalid, WaitingForDictionary, DictionaryTimeout, StockNotFound, DictionaryLookupSuccess, WaitingForSnapshot
    , SubscribedToPrices, WaitingForTradeResponse, TradeResponseReceived
    }

    /// <summary>
    /// The members are declared down, still, up, so their default underlying values run 0, 1, 2.
    /// </summary>
    public enum TickDirection { DirectionDown, DirectionStill, DirectionUp }
}
