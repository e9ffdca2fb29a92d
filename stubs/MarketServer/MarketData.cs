// Stand-in for the broker's servers: the instruments and accounts it serves, read from marketdata.xml.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MarketServer
{
  public class InstrumentData
  {
    public string Symbol;
    public string Name;
    public string Exchange;
    public string Type;
    public string Currency;
    public double ScaleFactor;
    public double TickSize;
    public double StartPrice;
    public DateTime? Expiry;
    public string Period;
    public string Status;
    public string Sor;
  }

  public class AccountData
  {
    public string Id;
    public string Name;
    public string Currency;
    public string Type;
    public string Permissions;
    /// <summary>The most the account's open positions may be worth (cap check); 0 for no limit.</summary>
    public double Limit;
  }

  public class MarketData
  {
    public readonly List<InstrumentData> Instruments = new List<InstrumentData>();
    public readonly List<AccountData> Accounts = new List<AccountData>();
    /// <summary>The account permissions each user named in marketdata.xml's Users lacks; other users have them all.</summary>
    public readonly Dictionary<string, string[]> Withheld = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
    /// <summary>The file the data came from, for parts that read more of it.</summary>
    public string SourcePath;

    public static MarketData Load(string path)
    {
      var doc = XDocument.Load(path);
      var data = new MarketData { SourcePath = path };
      foreach (var e in doc.Root.Element("Instruments").Elements("Instrument"))
      {
        string expiry = (string)e.Attribute("expiry");
        data.Instruments.Add(new InstrumentData
        {
          Symbol = (string)e.Attribute("symbol"),
          Name = (string)e.Attribute("name"),
          Exchange = (string)e.Attribute("exchange"),
          Type = (string)e.Attribute("type"),
          Currency = (string)e.Attribute("currency"),
          ScaleFactor = Number(e, "scaleFactor", 1),
          TickSize = Number(e, "tickSize", 0.01),
          StartPrice = Number(e, "startPrice", 1),
          Expiry = string.IsNullOrEmpty(expiry) ? (DateTime?)null : DateTime.ParseExact(expiry, "yyyy-MM-dd", CultureInfo.InvariantCulture),
          Period = (string)e.Attribute("period") ?? "",
          Status = (string)e.Attribute("status") ?? "Open",
          Sor = (string)e.Attribute("sor") ?? ""
        });
      }
      foreach (var e in doc.Root.Element("Accounts").Elements("Account"))
      {
        data.Accounts.Add(new AccountData
        {
          Id = (string)e.Attribute("id"),
          Name = (string)e.Attribute("name"),
          Currency = (string)e.Attribute("currency"),
          Type = (string)e.Attribute("type"),
          Permissions = (string)e.Attribute("permissions") ?? "",
          Limit = (double?)e.Attribute("limit") ?? 0
        });
      }
      foreach (var e in doc.Root.Elements("Users").Elements("User"))
        data.Withheld[(string)e.Attribute("name")] = ((string)e.Attribute("without") ?? "").Split(',');
      return data;
    }

    /// <summary>The account's permissions as the user has them.</summary>
    public string PermissionsOf(AccountData account, string user)
    {
      string[] withheld;
      return user != null && Withheld.TryGetValue(user, out withheld) ? string.Join(",", account.Permissions.Split(',').Except(withheld)) : account.Permissions;
    }

    public InstrumentData Find(string symbol)
    {
      return Instruments.FirstOrDefault(i => string.Equals(i.Symbol, symbol, StringComparison.OrdinalIgnoreCase));
    }

    private static double Number(XElement e, string name, double fallback)
    {
      string text = (string)e.Attribute(name);
      return string.IsNullOrEmpty(text) ? fallback : double.Parse(text, CultureInfo.InvariantCulture);
    }
  }
}
