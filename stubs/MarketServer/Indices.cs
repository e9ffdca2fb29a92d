// Stand-in for the broker's servers: the stock indices and their constituents (<Indices> of the data file).
//   UI  index list request             -> one UJ per index: 48 SecurityID (its key), 107 SecurityDesc (name),
//                                         5001 Ref (group sort index); then a UJ with 5007=Y
//   UI  with 48 SecurityID (an index)  -> one UJ per constituent: 48 the index, 55 Symbol; then a UJ with 48 and 5007=Y
using System.Linq;
using System.Xml.Linq;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace MarketServer
{
  public class Indices : IServerPart
  {
    private XElement[] m_indices;

    public void Start(Server server)
    {
      m_indices = XDocument.Load(server.Data.SourcePath).Root.Elements("Indices").Elements("Index").ToArray();
      server.RegisterHandler("UI", OnIndexRequest);
    }

    private void OnIndexRequest(ClientSession session, FixMessage msg)
    {
      string key = msg.Get(FixTag.SecurityID);
      if (key.Length == 0)
        foreach (var index in m_indices)
          session.Send(Reply((string)index.Attribute("key"), m => { m.Set(FixTag.SecurityDesc, (string)index.Attribute("name")); m.Set(FixTag.Ref, (string)index.Attribute("group")); }));
      else
        foreach (var index in m_indices.Where(i => (string)i.Attribute("key") == key))
          foreach (string symbol in ((string)index.Attribute("symbols")).Split(','))
            session.Send(Reply(key, m => m.Set(FixTag.Symbol, symbol)));
      session.Send(Reply(key, m => m.Set(FixTag.LastPositionInStatus, "Y")));
    }

    private static FixMessage Reply(string key, System.Action<FixMessage> fill)
    {
      var reply = new FixMessage("UJ");
      reply.Set(FixTag.SecurityID, key);
      fill(reply);
      return reply;
    }
  }
}
