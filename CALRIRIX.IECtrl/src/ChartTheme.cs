namespace CALRIRIX.IECtrl
{
    /// <summary>The colours of the tick chart web application (app/theme).</summary>
    public enum ChartTheme
    {
        Dark,
        Light
    }
}
