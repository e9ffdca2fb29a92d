using System.Drawing;
using CALRIRIX.GeneralFunctionLibrary;
using Xunit;

namespace CALRIRIX.Tests
{
  public class GraphicsManagerTests
  {
    [Fact]
    public void CreatePen_GivesOnePenPerColourAndWidth()
    {
      Pen pen = GraphicsManager.Instance.CreatePen(Color.Gray, 0);
      Assert.Same(pen, GraphicsManager.Instance.CreatePen(Color.Gray, 0));
      Assert.NotSame(pen, GraphicsManager.Instance.CreatePen(Color.Gray, 2));
    }
  }
}
