using System;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business
{
  /// <summary>A kind of traffic from the broker's servers, by FIX MsgType. A business reject (35=j)
  /// belongs to the group whose request it refers to (RefMsgType).</summary>
  public class InterestGroup
  {
    /// <summary>The event audit trail of an order (MsgType "~").</summary>
    public static readonly InterestGroup EventAudit = new InterestGroup("event_audit", "~");

    /// <summary>Execution reports (8) and cancel rejects (9) of the user's orders.</summary>
    public static readonly InterestGroup Orders = new InterestGroup("orders", "8", "9");

    public InterestGroup(string name, params string[] msgTypes)
    {
      Name = name;
      MsgTypes = msgTypes;
    }

    public string Name { get; }
    public string[] MsgTypes { get; }

    public bool Wants(FixMessage msg)
    {
      string msgType = msg.Get(FixTag.MsgType);
      if (msgType == "j")
        msgType = msg.Get(FixTag.RefMsgType);
      return Array.IndexOf(MsgTypes, msgType) >= 0;
    }
  }
}
