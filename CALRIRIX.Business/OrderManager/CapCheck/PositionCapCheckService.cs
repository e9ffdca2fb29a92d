/*
 * Runs one check per distinct account of the positions and reports one combined outcome. Each
 * account's request gets a fresh client order id as its key in m_answers, whose value stays null
 * until that account's reply arrives. The last reply or the timeout, whichever comes first, goes
 * through Finish, which reports once and unsubscribes. Dispose stops any later report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Fix;

namespace CALRIRIX.Business.OrderManager
{
  /// <summary>
  /// Asks the position keeper whether the accounts of the positions are within their limit (35=UF per
  /// account, answered by 35=UG with 39=0 passed or 8 failed, 5043 exposure, 5044 limit, 58 why). The
  /// callback hears Running at once, then the combined result, or Timeout.
  /// </summary>
  public class PositionCapCheckService : CapCheckServiceBase
  {
    private class Result : ICapCheckResult
    {
      public CapStatus Status { get; set; }
      public ICollection FailureDescriptionList { get; set; } = new List<string>();
      public decimal Exposure { get; set; }
      public decimal Limit { get; set; }
    }

    /// <summary>
    /// Static, so a change applies to checks started afterwards; it is read when
    /// SendCapCheckRequest schedules the timeout.
    /// </summary>
    public static int TimeoutMilliseconds = 10000;

    private readonly IList<IL2Position> m_positions;
    private readonly TwoParamsDelegate<object, ICapCheckResult> m_callback;
    /// <summary>
    /// Also the lock guarding m_done.
    /// </summary>
    private readonly Dictionary<string, FixMessage> m_answers = new Dictionary<string, FixMessage>();
    /// <summary>
    /// Once set, Finish returns at once, so at most one final result reaches the callback.
    /// </summary>
    private bool m_done;

    public PositionCapCheckService(IList<IL2Position> positions, TwoParamsDelegate<object, ICapCheckResult> callback)
    {
      m_positions = positions;
      m_callback = callback;
    }

    public override void SendCapCheckRequest()
    {
      m_callback(this, new Result { Status = CapStatus.Running });
      // Two positions on one account give a single request; with no positions nothing is sent and
      // only the timeout ends the check.
      var requests = m_positions.Select(p => p.Account).Distinct().ToDictionary(a => UserManager.NewClientOrderID, a => a);
      lock (m_answers)
        foreach (string id in requests.Keys)
          m_answers[id] = null;
      // The ids are stored and the handler subscribed before any send, so a quick reply still
      // finds its id.
      ServerConnection.MessageReceived += OnMessage;
      foreach (var request in requests)
      {
        var msg = new FixMessage("UF");
        msg.Set(FixTag.OrderReference, request.Key);
        msg.Set(FixTag.Account, request.Value);
        ServerConnection.For(Positions.PositionsController.ServerName).Send(msg);
      }
      // Runs on a thread pool thread; if the check has already finished, Finish ignores it.
      Task.Delay(TimeoutMilliseconds).ContinueWith(t => Finish(new Result { Status = CapStatus.Timeout }));
    }

    private void OnMessage(ServerConnection connection, FixMessage msg)
    {
      Result result;
      lock (m_answers)
      {
        string id = msg.Get(FixTag.OrderReference);
        // Drops other message types, ids of other checks and a second reply for an id already
        // answered.
        if (msg.Get(FixTag.MsgType) != "UG" || !m_answers.ContainsKey(id) || m_answers[id] != null)
          return;
        m_answers[id] = msg;
        // With three accounts, the first two replies return here.
        if (m_answers.Values.Any(a => a == null))
          return;
        // Any status but 0 fails; exposure and limit are summed over all accounts, so exposures of
        // 300 and 200 report 500.
        var failures = m_answers.Values.Where(a => a.Get(FixTag.OrdStatus) != "0").Select(a => a.Get(FixTag.Account) + ": " + a.Get(FixTag.Text)).ToList();
        result = new Result
        {
          Status = failures.Count == 0 ? CapStatus.Success : CapStatus.Failed,
          FailureDescriptionList = failures,
          Exposure = m_answers.Values.Sum(a => (decimal)a.GetDouble(FixTag.Exposure)),
          Limit = m_answers.Values.Sum(a => (decimal)a.GetDouble(FixTag.CreditLimit))
        };
      }
      // Called outside the lock; Finish takes it again only to set m_done.
      Finish(result);
    }

    private void Finish(ICapCheckResult result)
    {
      lock (m_answers)
      {
        if (m_done)
          return;
        m_done = true;
      }
      ServerConnection.MessageReceived -= OnMessage;
      m_callback(this, result);
    }

    public override void Dispose()
    {
      // A reply or timeout still pending afterwards then reports nothing.
      lock (m_answers)
        m_done = true;
      ServerConnection.MessageReceived -= OnMessage;
    }
  }
}
