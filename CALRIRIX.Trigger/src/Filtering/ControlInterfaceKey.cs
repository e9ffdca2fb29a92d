/*
 * Keys pair a StockPriceControl with a comparable value so a list of keys can be ordered by the
 * default List sort. The non-generic CompareTo forwards to CompareToImpl, which the generic key
 * implements by casting the other object to its own type and comparing the values with a direction
 * sign applied.
 */
using System;


namespace CALRIRIX.Trigger.Filtering
{
  public abstract class ControlInterfaceKey : IComparable
  {
    private readonly StockPriceControl _control;
    public StockPriceControl ControlInterface => _control;

    protected ControlInterfaceKey(StockPriceControl control)
    {
      _control = control;
    }
    public int CompareTo(object obj)
    {
      return CompareToImpl(obj);
    }
    protected abstract int CompareToImpl(object obj);
  }

  //can be used to compare non-PODs
  public class ComparableToControlInterfaceKey<T> : ControlInterfaceKey
      , IComparable<ComparableToControlInterfaceKey<T>> where T : IComparable<T>
  {
    private readonly T _value;

    //as the list is sorted using the default IComparable implementation
    //we can take advantage of the sorting helper _sortDirection
    private readonly int _sortDirection;

    public ComparableToControlInterfaceKey(T value,
        StockPriceControl control,
        int sortDirection)
        : base(control)
    {
      _value = value;
      // Direction 0 gives sign 1 (ascending); any other value gives -1, which reverses the order.
      _sortDirection = sortDirection == 0 ? 1 : -1;
    }

    public int CompareTo(ComparableToControlInterfaceKey<T> other)
    {
      // Example: with sign -1, values 3 and 5 compare as -1 * -1 = 1, so 3 sorts after 5 and the
      // list comes out descending.
      return _sortDirection * _value.CompareTo(other._value);
    }

    protected override int CompareToImpl(object obj)
    {
      var ciObj = obj as ComparableToControlInterfaceKey<T>;
      return CompareTo(ciObj);
    }
  }

  public class DoubleToControlInterfaceKey : ComparableToControlInterfaceKey<double>
  {
    public DoubleToControlInterfaceKey(double price,
        StockPriceControl control,
        int sortDirection)
        : base(price, control, sortDirection)
    {

    }
  }
}
