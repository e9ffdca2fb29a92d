/*
 * Contract that sets up a ClosePosition and exposes a read-write flag and decimal price.
 */
namespace CALRIRIX.EditPosition
{
    public interface IClosePositionInitializer
    {
        void Initialize(ClosePosition obj); 
        bool IsBetInputUser { get; set; }
        decimal PriceSelectorValue { get; set; }
    }
}
