/*
 * Exposes whether each side of a depth row holds own orders, and their volume.
 */
namespace CALRIRIX.FenmeVan.DataSource
{
    public interface IDepthGridOwnOrders
    {
        bool Bid_OwnOrder { get; }
        bool Ask_OwnOrder { get; }
        decimal Bid_OwnOrderVolume { get; }
        decimal Ask_OwnOrderVolume { get; }
    }
}
