namespace CALRIRIX.Positions
{
   /// <summary>
   ///  Represents the method that will handle the ShowGroupFooter event for the GroupDropArea.
   /// </summary>
   public delegate void ShowGroupFooterEventHandler ( object sender, ShowGroupFooterEventArgs e );
}
