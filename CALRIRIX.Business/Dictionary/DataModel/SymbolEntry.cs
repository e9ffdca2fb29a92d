using System;
using System.Collections.Generic;
using CALRIRIX.Business.Instruments;

namespace CALRIRIX.Business.Dictionary.DataModel
{
  /// <summary>A node of an exchange's hierarchy: the exchange, an instrument type or an instrument.
  /// Paths are '#'-separated from the exchange down.</summary>
  public class SymbolEntry
  {
    public SymbolEntry(string path, string displayName, string parentRoot, SymbolSearchResultElement instrument)
    {
      Path = path;
      DisplayName = displayName;
      ParentRoot = parentRoot;
      Instrument = instrument;
      Children = instrument == null ? new List<SymbolEntry>() : null;
    }

    public string Path { get; }
    public string DisplayName { get; }
    /// <summary>The exchange (tab) the entry is under; empty for the exchange itself.</summary>
    public string ParentRoot { get; }
    public List<SymbolEntry> Children { get; }
    /// <summary>The instrument of a leaf; null for a branch.</summary>
    public SymbolSearchResultElement Instrument { get; }
    public bool IsLeaf => Instrument != null;

    public override string ToString()
    {
      return DisplayName;
    }
  }

  public class SymbolEntryUpdateEventArgs : EventArgs
  {
    public SymbolEntryUpdateEventArgs(string exchange, SymbolEntry update)
    {
      Exchange = exchange;
      Update = update;
    }

    public string Exchange { get; }
    public SymbolEntry Update { get; }
  }

  public class SymbolEntryMassUpdateEventArgs : EventArgs
  {
    public SymbolEntryMassUpdateEventArgs(List<SymbolEntry> updates)
    {
      Updates = updates;
    }

    public List<SymbolEntry> Updates { get; }
  }

  public static class SymbolEntryRepository
  {
    /// <summary>Adds every instrument below the node, depth first.</summary>
    public static void GetChildrenRecursively(SymbolEntry node, ref List<SymbolEntry> result)
    {
      if (node?.Children == null)
        return;
      foreach (var child in node.Children)
      {
        if (child.IsLeaf)
          result.Add(child);
        else
          GetChildrenRecursively(child, ref result);
      }
    }

    /// <summary>Builds one hierarchy per exchange: exchange, instrument type, instruments by name.</summary>
    public static List<SymbolEntry> Build(IEnumerable<SymbolSearchResultElement> instruments)
    {
      var roots = new SortedDictionary<string, SymbolEntry>(StringComparer.OrdinalIgnoreCase);
      var sorted = new List<SymbolSearchResultElement>(instruments);
      sorted.Sort(new SymbolSearchResultElement.SymbolSearchResultElementComparer());
      foreach (var instrument in sorted)
      {
        string exchange = string.IsNullOrEmpty(instrument.Exchange) ? "Other" : instrument.Exchange;
        SymbolEntry root;
        if (!roots.TryGetValue(exchange, out root))
          roots[exchange] = root = new SymbolEntry(exchange, exchange, string.Empty, null);
        string typePath = exchange + "#" + instrument.InstrumentType;
        var type = root.Children.Find(c => c.Path == typePath);
        if (type == null)
        {
          type = new SymbolEntry(typePath, instrument.InstrumentType, exchange, null);
          root.Children.Add(type);
          root.Children.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.OrdinalIgnoreCase));
        }
        type.Children.Add(new SymbolEntry(typePath + "#" + instrument.Symbol, instrument.Name, exchange, instrument));
      }
      return new List<SymbolEntry>(roots.Values);
    }
  }

  /// <summary>Tab names kept in sorted order.</summary>
  public class TabList : List<string>
  {
    public void AddSorted(string name)
    {
      int index = BinarySearch(name, StringComparer.OrdinalIgnoreCase);
      Insert(index < 0 ? ~index : index, name);
    }
  }
}
