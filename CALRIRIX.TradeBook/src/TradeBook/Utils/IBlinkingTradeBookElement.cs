/*
 * Marks grid elements whose blink state the grid engine can track.
 */
namespace CALRIRIX.TradeBook.Utils
{
    public interface IBlinkingTradeBookElement
    {
    }
}
