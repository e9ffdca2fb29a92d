/*
 * Pairs a text with an index into one image list shared by all instances, so a grid cell can show
 * an icon beside its text; setting either value asks the owning cell, when there is one, to
 * repaint.
 */
using System.Collections.Generic;
using System.Drawing;
using Xceed.Grid;

namespace CALRIRIX.DataGrid
{
  public class ImageText
  {
    private static readonly List<Image> m_imageList = new List<Image>();

    private int m_imageIndex;
    private string m_text;
    private readonly Cell m_cell;

    public override string ToString()
    {
      return m_text;
    }

    public static void SetImageList(Image[] images)
    {
      m_imageList.AddRange(images);
    }

    public ImageText()
    {
      m_imageIndex = -1;
      m_text = string.Empty;
      m_cell = null;
    }

    public ImageText(Cell cell, int imageIndex, string text)
    {
      m_imageIndex = imageIndex;
      m_text = text;
      m_cell = cell;
    }

    public Image Image
    {
      get
      {
        try
        {
          // Any failed lookup, such as the default index of -1 or an index past the end of the
          // list, falls back to the row error image.
          return m_imageList[m_imageIndex];
        }
        catch
        {
          return L2GridResource.RowError;
        }
      }
    }

    public string Text
    {
      get
      {
        return m_text;
      }
      set
      {
        if (m_cell != null)
          m_cell.Invalidate();
        m_text = value;
      }
    }

    public int ImageIndex
    {
      get
      {
        return m_imageIndex;
      }
      set
      {
        if (m_cell != null)
          m_cell.Invalidate();
        m_imageIndex = value;
      }
    }
  }
}
