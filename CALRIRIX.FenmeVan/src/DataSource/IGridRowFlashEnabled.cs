/*
 * Exposes a row's flash settings to the grid as one property object.
 */
namespace CALRIRIX.FenmeVan.DataSource
{
    public interface IGridRowFlashEnabled
    {
        GridRowFlashProperty FlashProperties { get;}
    }
}
