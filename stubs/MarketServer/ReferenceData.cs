// Stand-in for the broker's servers: session and reference data requests.
//   A  Logon               -> A (the user's name is its SenderCompID)
//   1  TestRequest         -> 0 Heartbeat
//   c  SecurityDefinitionRequest (55=symbol) -> d SecurityDefinition; an unknown symbol gets 323=6 and a Text
//   UA account list request -> one UB per account (the permissions the user has of it), then a UB with LastPositionInStatus=Y
using System.Globalization;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class ReferenceData : IServerPart
  {
    private Server m_server;

    public void Start(Server server)
    {
      m_server = server;
      server.RegisterHandler("A", OnLogon);
      server.RegisterHandler("0", (s, m) => { });
      server.RegisterHandler("1", OnTestRequest);
      server.RegisterHandler("c", OnSecurityDefinitionRequest);
      server.RegisterHandler("UA", OnAccountRequest);
    }

    private void OnLogon(ClientSession session, FixMessage msg)
    {
      session.UserName = msg.Get(FixTag.SenderCompID);
      var reply = new FixMessage("A");
      reply.Set(FixTag.HeartBtInt, msg.Exists(FixTag.HeartBtInt) ? msg.Get(FixTag.HeartBtInt) : "30");
      session.Send(reply);
    }

    private void OnTestRequest(ClientSession session, FixMessage msg)
    {
      var reply = new FixMessage("0");
      reply.Set(FixTag.TestReqID, msg.Get(FixTag.TestReqID));
      session.Send(reply);
    }

    private void OnSecurityDefinitionRequest(ClientSession session, FixMessage msg)
    {
      string symbol = msg.Get(FixTag.Symbol);
      var reply = new FixMessage("d");
      reply.Set(FixTag.SecurityReqID, msg.Get(FixTag.SecurityReqID));
      reply.Set(FixTag.SecurityResponseID, msg.Get(FixTag.SecurityReqID));
      reply.Set(FixTag.Symbol, symbol);
      var instrument = m_server.Data.Find(symbol);
      if (instrument == null)
      {
        reply.Set(FixTag.SecurityResponseType, "6"); // cannot match selection criteria
        reply.Set(FixTag.Text, "Unknown symbol " + symbol);
        session.Send(reply);
        return;
      }
      reply.Set(FixTag.SecurityResponseType, "1");
      reply.Set(FixTag.Symbol, instrument.Symbol);
      reply.Set(FixTag.SecurityDesc, instrument.Name);
      reply.Set(FixTag.SecurityExchange, instrument.Exchange);
      reply.Set(FixTag.InstrumentType, instrument.Type);
      reply.Set(FixTag.SecurityType, SecurityType(instrument.Type));
      reply.Set(FixTag.Currency, instrument.Currency);
      reply.Set(FixTag.ScaleFactor, instrument.ScaleFactor);
      reply.Set(FixTag.TickSize, instrument.TickSize);
      reply.Set(FixTag.MarketStatus, instrument.Status);
      if (instrument.Sor != "")
        reply.Set(FixTag.SORValue, instrument.Sor);
      if (instrument.Period != "")
        reply.Set(FixTag.Period, instrument.Period);
      if (instrument.Expiry.HasValue)
      {
        reply.Set(FixTag.ExpireDate, instrument.Expiry.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
        reply.Set(FixTag.MaturityMonthYear, instrument.Expiry.Value.ToString("yyyyMM", CultureInfo.InvariantCulture));
      }
      session.Send(reply);
    }

    private static string SecurityType(string type)
    {
      switch (type)
      {
        case "Equity": return "CS";
        case "Future": return "FUT";
        case "FX":
        case "Currency": return "FOR";
        case "Spread": return "MLEG";
        default: return "OTC";
      }
    }

    private void OnAccountRequest(ClientSession session, FixMessage msg)
    {
      foreach (var account in m_server.Data.Accounts)
      {
        var reply = new FixMessage("UB");
        reply.Set(FixTag.Account, account.Id);
        reply.Set(FixTag.AccountName, account.Name);
        reply.Set(FixTag.Currency, account.Currency);
        reply.Set(FixTag.AccountType, account.Type);
        reply.Set(FixTag.Permissions, m_server.Data.PermissionsOf(account, session.UserName));
        session.Send(reply);
      }
      var end = new FixMessage("UB");
      end.Set(FixTag.LastPositionInStatus, "Y");
      session.Send(end);
    }
  }
}
