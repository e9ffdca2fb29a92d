/*
 * Holds the positions being edited and the screen mode. It raises PropertyChanged with the names
 * exposed by PositionsProperty and ScreenModeProperty, so a listener can compare against those
 * properties rather than literals.
 */
using System.ComponentModel;
using CALRIRIX.Business;

namespace CALRIRIX.EditPosition
{
    public class HostControlModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private PositionDefinition[] _positions;
        public static string PositionsProperty { get { return "Positions"; } }

        private HostControl.EScreenMode _screenMode;
        public static string ScreenModeProperty { get { return "ScreenMode"; } }

        public PositionDefinition[] Positions
        {
            get { return _positions; }
            // Raises PropertyChanged on every assignment, even when the same array is set again,
            // so listeners rerun their update each time.
            set
            {
                _positions = value;
                OnPropertyChanged(PositionsProperty);
            }
        }
        public HostControl.EScreenMode ScreenMode
        {
            get { return _screenMode; }
            set
            {
                _screenMode = value;
                OnPropertyChanged(ScreenModeProperty);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
