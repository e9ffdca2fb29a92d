/*
 * Builds a DeletePosition view's components and keeps a reference to it. The IsBetInputUser setter
 * discards its value, and PriceSelectorValue ignores writes whether or not Initialize has run.
 */
namespace CALRIRIX.EditPosition
{
    public class DeletePositionInitializer : IDeletePositionInitializer
    {
        DeletePosition _closePositionObject;

        public void Initialize(DeletePosition obj)
        {
            obj.InitializeComponent();

            _closePositionObject = obj;
        }

        public bool IsBetInputUser
        {
            get { return Business.UserManager.IsBetInputUser; }
            set { }
        }

        public decimal PriceSelectorValue
        {
            get
            {
                decimal returnedPrice = 0;

                if (_closePositionObject != null)
                {
                }

                // Always 0, since neither branch changes returnedPrice.
                return returnedPrice;
            }
            set
            {
                if (_closePositionObject != null)
                {
                }
            }
        }
    }
}
