// Stand-in for the broker's servers: smart order routing, the venues an instrument trades on. An
// instrument's "sor" attribute in the data file names its primary instrument; the venues of a SOR value
// are the instruments with that sor, the primary first (the SOR value goes out as 5034 in definitions).
//   US  SOR nodes request (48 SecurityID: the SOR value) -> one UT per venue: 48, 55 Symbol; then a UT with 48 and 5007=Y
using System.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Venues : IServerPart
  {
    private Server m_server;

    public void Start(Server server)
    {
      m_server = server;
      server.RegisterHandler("US", OnNodesRequest);
    }

    private void OnNodesRequest(ClientSession session, FixMessage msg)
    {
      string sor = msg.Get(FixTag.SecurityID);
      foreach (var venue in m_server.Data.Instruments.Where(i => i.Sor == sor).OrderBy(i => i.Symbol != sor))
        session.Send(Reply(sor, venue.Symbol));
      session.Send(Reply(sor, null));
    }

    private static FixMessage Reply(string sor, string symbol)
    {
      var reply = new FixMessage("UT");
      reply.Set(FixTag.SecurityID, sor);
      if (symbol != null)
        reply.Set(FixTag.Symbol, symbol);
      else
        reply.Set(FixTag.LastPositionInStatus, "Y");
      return reply;
    }
  }
}
