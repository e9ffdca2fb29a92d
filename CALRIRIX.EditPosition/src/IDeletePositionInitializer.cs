/*
 * Same shape as the close-position contract, except Initialize receives a DeletePosition instead.
 */
namespace CALRIRIX.EditPosition
{
    public interface IDeletePositionInitializer
    {
        void Initialize(DeletePosition obj); 
        bool IsBetInputUser { get; set; }
        decimal PriceSelectorValue { get; set; }
    }
}
