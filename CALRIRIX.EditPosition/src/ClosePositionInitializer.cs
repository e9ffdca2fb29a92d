/*
 * Sets up a ClosePosition view: Initialize builds its components, hides the buy/sell text on its
 * price bar, then stores the view so PriceSelectorValue can read and write its price selector.
 * Before Initialize runs, the getter returns 0 and the setter does nothing.
 */
namespace CALRIRIX.EditPosition
{
    public class ClosePositionInitializer : IClosePositionInitializer
    {
        ClosePosition _closePositionObject;

        public void Initialize(ClosePosition obj)
        {
            obj.InitializeComponent();

            obj._PriceBar.BuySellTextVisible = false;

            _closePositionObject = obj;
        }

        public bool IsBetInputUser
        {
            get { return Business.UserManager.IsBetInputUser; }
            // Assigned values are discarded; reads always come from Business.UserManager.
            set { }
        }

        public decimal PriceSelectorValue
        {
            get
            {
                decimal returnedPrice = 0;

                if (_closePositionObject != null)
                {
                    returnedPrice = _closePositionObject._priceSelector.Value;
                }

                return returnedPrice;
            }
            set
            {
                if (_closePositionObject != null)
                {
                    _closePositionObject._priceSelector.Value = value;
                }
            }
        }
    }
}
