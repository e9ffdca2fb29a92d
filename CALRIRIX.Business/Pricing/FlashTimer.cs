using System;

namespace CALRIRIX.Business
{
  /// <summary>The beat at which a price screen applies the prices it received and ends its flashes
  /// (on the UI thread).</summary>
  public class FlashTimer : IDisposable
  {
    public const int IntervalMilliseconds = 250;

    private readonly System.Windows.Forms.Timer m_timer;

    public event EventHandler Tick;

    public FlashTimer()
    {
      m_timer = new System.Windows.Forms.Timer { Interval = IntervalMilliseconds };
      m_timer.Tick += (s, e) => Tick?.Invoke(this, e);
      m_timer.Start();
    }

    public void Dispose()
    {
      m_timer.Stop();
      m_timer.Dispose();
    }
  }
}
