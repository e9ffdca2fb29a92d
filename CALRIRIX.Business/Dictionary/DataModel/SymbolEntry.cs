using System;
using System.Collections.Generic;
using CALRIRIX.Business.Instruments;

namespace CALRIRIX.Business.Dictionary.DataModel
{
  /// <summary>A node of an asset class's hierarchy: the asset class, an exchange, an instrument type or an
  /// instrument. Paths are '#'-separated from the asset class down.</summary>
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
    /// <summary>The asset class (tab) the entry is under; empty for the asset class itself.</summary>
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

    /// <summary>Builds one hierarchy per asset class: asset class, exchange, instrument type, instruments by name.</summary>
    public static List<SymbolEntry> Build(IEnumerable<SymbolSearchResultElement> instruments)
    {
      var roots = new SortedDictionary<string, SymbolEntry>(StringComparer.OrdinalIgnoreCase);
      var sorted = new List<SymbolSearchResultElement>(instruments);
      sorted.Sort(new SymbolSearchResultElement.SymbolSearchResultElementComparer());
      foreach (var instrument in sorted)
      {
        string assetClass = AssetClassOf(instrument);
        SymbolEntry root;
        if (!roots.TryGetValue(assetClass, out root))
          roots[assetClass] = root = new SymbolEntry(assetClass, assetClass, string.Empty, null);
        string exchange = string.IsNullOrEmpty(instrument.Exchange) ? "Other" : instrument.Exchange;
        var type = Branch(Branch(root, exchange, assetClass), instrument.InstrumentType, assetClass);
        type.Children.Add(new SymbolEntry(type.Path + "#" + instrument.Symbol, instrument.Name, assetClass, instrument));
      }
      return new List<SymbolEntry>(roots.Values);
    }

    /// <summary>The asset class (tab) of an instrument, by its type; the tab's name chooses its grid.</summary>
    public static string AssetClassOf(SymbolSearchResultElement instrument)
    {
      if (instrument.IsFuture) return "Futures";
      if (instrument.IsForex) return "FX";
      if (instrument.InstrumentType == "Bet") return "Bets";
      if (instrument.InstrumentType == "HS") return "HS";
      if (instrument.IsOTC) return "OTC CFDs";
      return "Equities";
    }

    /// <summary>The child branch of that name, added in name order when missing.</summary>
    private static SymbolEntry Branch(SymbolEntry parent, string name, string assetClass)
    {
      string path = parent.Path + "#" + name;
      var branch = parent.Children.Find(c => c.Path == path);
      if (branch == null)
      {
        branch = new SymbolEntry(path, name, assetClass, null);
        parent.Children.Add(branch);
        parent.Children.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, StringComparison.OrdinalIgnoreCase));
      }
      return branch;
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
