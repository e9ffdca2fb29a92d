/*
 * Exposes a limit price, held as a string, for reading and writing.
 */
namespace CALRIRIX.FenmeVan
{
    public interface ILimitPrice
    {
        string LimitPrice { get; set; }
    }
}
