using System;
using System.Collections.Generic;
using System.Timers;
using L2BusinessLibrary;


namespace CALRIRIX.Trigger.Filtering
{
  //this class is not a MAIN part of the concept, but provides support functionality
  public sealed class LeaderBoard : IDisposable
  {
    /// <summary>
    /// Interval in milliseconds for the refresh signal, which is one second.
    /// </summary>
    const int LEADER_BOARD_UPDATE_TIMER_INTERVAL = 1000;

    #region public enums

    public enum EFilterDirection
    {
      Asc = 0,
      Desc = 1
    }

    public enum EFilterType
    {
      Symbol = 0,
      Price = 1,
      NetChange = 2,
      Name = 3,
      Bid = 4,
      Ask = 5,
      PercentageChange = 6
    }

    public EFilterDirection CurrentFilterDirection
    {
      get { return _currentFilterDirection; }
      // Stores the opposite of the assigned value: assigning Desc stores Asc, and the other way
      // round.
      set
      {
        _currentFilterDirection = (value == EFilterDirection.Desc)
            ? EFilterDirection.Asc
            : EFilterDirection.Desc;
      }
    }

    #endregion

    public LeaderBoard(IDictionary<string, StockPriceControl> priceControls)
    {
      if (priceControls != null)
      {
        foreach (var priceControl in priceControls.Values)
        {
          _symbolDict.Add(priceControl);
          priceControl.LeaderBoard = this;
        }
      }

      _leaderBoardUpdateTimer.Interval = LEADER_BOARD_UPDATE_TIMER_INTERVAL;

      //set the event handler for the timer now before we can even start it
      _leaderBoardUpdateTimer.Elapsed += LeaderBoardUpdateTimerElapsed;
    }


    #region private event handlers
    /// <summary>
    /// System.Timers.Timer raises Elapsed on a thread-pool thread. Subscribers that touch controls
    /// must marshal to the UI thread.
    /// </summary>
    private void LeaderBoardUpdateTimerElapsed(object sender, ElapsedEventArgs e)
    {
      if (UpdateTimerElapsed != null)
      {
        UpdateTimerElapsed(this, e);
      }
    }
    #endregion

    public void Dispose()
    {
      _leaderBoardUpdateTimer.Stop();
    }

    public List<ControlInterfaceKey> ChangeFiltering(
        EFilterType filter)
    {
      // Stopped first so that a new column starts with no refresh signal. Only price-based columns
      // restart it below.
      _leaderBoardUpdateTimer.Stop();

      //for one more time we need to toggle our direction to trigger the check for the change to EFilterDirection
      _currentFilterDirection = (_currentFilterDirection == EFilterDirection.Desc)
          ? EFilterDirection.Asc
          : EFilterDirection.Desc;

      CurrentFilterType = filter;
      switch (filter)
      {
        case EFilterType.Symbol:
          _currentFilter = new SymbolFilter(_symbolDict);
          break;
        case EFilterType.Price:
          _currentFilter = new PriceFilter(_symbolDict);
          break;
        case EFilterType.Name:
          _currentFilter = new NameFilter(_symbolDict);
          break;
        case EFilterType.NetChange:
          _currentFilter = new NetChangeFilter(_symbolDict);
          break;
        case EFilterType.PercentageChange:
          _currentFilter = new PercentageNetChangeFilter(_symbolDict);
          break;
        case EFilterType.Ask:
          _currentFilter = new AskFilter(_symbolDict);
          break;
        case EFilterType.Bid:
          _currentFilter = new BidFilter(_symbolDict);
          break;
        default:
          // Reached only for a value outside EFilterType. The column type has already been changed
          // at this point.
          throw new NotImplementedException();
      }

      // Symbol and Name do not change between quotes, so no timer is restarted for them.
      switch (filter)
      {
        case EFilterType.NetChange:
        case EFilterType.Price:
        case EFilterType.Bid:
        case EFilterType.Ask:
        case EFilterType.PercentageChange:
          _leaderBoardUpdateTimer.Start();
          break;
      }

      var v = _currentFilter.GetCurrentView(_currentFilterDirection);
      return v;
    }


    //this is the kind of api we expose to the outer world
    //it should be only a matter of changing the Filter object which then gets a new view
    public IEnumerable<ControlInterfaceKey> GetCurrentView()
    {
      // Returns an empty list until a column has been chosen.
      return (_currentFilter == null) ? new List<ControlInterfaceKey>() : _currentFilter.GetCurrentView(_currentFilterDirection);
    }

    #region private fields
    private ITriggerFilter _currentFilter;

    /// <summary>
    /// Filters receive this same list instance, so controls added in the constructor are seen by
    /// every filter.
    /// </summary>
    private readonly List<StockPriceControl> _symbolDict = new List<StockPriceControl>();

    private readonly Timer _leaderBoardUpdateTimer = new Timer();

    private EFilterDirection _currentFilterDirection = EFilterDirection.Desc;

    public event ElapsedEventHandler UpdateTimerElapsed;

    public EFilterType CurrentFilterType { get; private set; }
    #endregion
  }
}
