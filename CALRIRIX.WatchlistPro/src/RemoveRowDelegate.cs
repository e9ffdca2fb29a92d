/*
 * Defines a void callback type that receives a single OrderDataRow.
 */
namespace CALRIRIX.WatchlistPro
{
    public delegate void RemoveRowDelegate(OrderDataRow row);
}
