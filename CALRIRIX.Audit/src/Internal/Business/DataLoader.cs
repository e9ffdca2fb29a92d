/*
 * Requests the event audit log for one reference and fills the Audit table of the supplied dataset
 * with the replies as they arrive. Replies come in through the interest handler's update event.
 * Reject messages and end markers raise Error or EndOfData, while ordinary replies are marshalled
 * onto the parent control's thread and added as rows. A counter of rows added since the last
 * request decides whether an end marker means no data or a normal finish. Dispose unsubscribes
 * from the handler and disposes it.
 */
using System;
using System.Windows.Forms;
using CALRIRIX.GeneralFunctionLibrary.Fix;
using CALRIRIX.GeneralFunctionLibrary.Delegates;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.GeneralFunctionLibrary.Translator;
using CALRIRIX.Audit.Internal.Data;


namespace CALRIRIX.Audit.Internal.Business
{
    /// <summary>
    /// The DataLoader.
    /// Responsible for building the Dataset
    /// of the audit values and image.
    /// </summary>
    public class DataLoader : IDisposable
    {
        public static readonly string INTEREST_GROUP = "event_audit";
        public static readonly string INTEREST_TYPE = "T";

        private const string BEGIN_STRING = "FIX.4.2"; 
        /// <summary>
        /// The same MsgType is used for the outgoing request and for every incoming row and end
        /// marker.
        /// </summary>
        private const string GET_EVENT_AUDIT_LOG = "~";
        /// <summary>
        /// MsgType of a business message reject, whose Text field is passed on through Error.
        /// </summary>
        private const string BUSINESSMESSAGEREJECT = "j";

        public delegate void EndOfDataDelegate();

        private Translator _translator;

        public delegate void ErrorDelegate(string error);
        public event ErrorDelegate Error;
        private void fire_Error(string error)
        {
            if (Error != null)
                Error(error);
        }

        public event EndOfDataDelegate EndOfData;
        private void fire_EndOfData()
        {
            if (EndOfData != null)
                EndOfData();
        }

        private CALRIRIX.Business.UserManager _userMan = new CALRIRIX.Business.UserManager();
        private CALRIRIX.Business.InterestHandler EventAudit = new CALRIRIX.Business.InterestHandler(CALRIRIX.Business.InterestGroup.EventAudit);

        /// <summary>
        /// Counts rows added since the last send_request, which resets it. It is read when the end
        /// marker arrives.
        /// </summary>
        private int _responses_counter = 0;
        private bool _disposed = false;

        //hard refereces, watch out to dispose correctly!
        private Control _parent_ctrl = null;
        private AuditDataSet _dataset = null;

        public DataLoader(AuditDataSet dataset, Control parent_ctrl, Translator translator)
        {
            _translator = translator;
            _parent_ctrl = parent_ctrl;
            _dataset = dataset;
            EventAudit.UpdateEvent += new CALRIRIX.Business.InterestHandler.OnUpdate(EventAudit_UpdateEvent);
        }
        private void EventAudit_UpdateEvent(CALRIRIX.GeneralFunctionLibrary.IL2Message Args)
        {
            try
            {
                FixMessage msg = Args as FixMessage;
                if (msg.Get(FixTag.MsgType) == BUSINESSMESSAGEREJECT)
                {
                    fire_Error(msg.Get(FixTag.Text));
                }
                else if (msg.Get(FixTag.MsgType) == GET_EVENT_AUDIT_LOG)
                {
                    //determine whether it is EndOfData or one audit value
                    if (msg.Exists(FixTag.LastPositionInStatus))
                    {
                        // An end marker that carries OrdRejReason reports that text instead of
                        // raising EndOfData.
                        if (msg.Exists(FixTag.OrdRejReason))
                        {
                            fire_Error(msg.Get(FixTag.OrdRejReason)); //error
                        }
                        else
                        {
                            //if we didn't recieved any responses
                            if (_responses_counter == 0)
                                fire_Error(_translator.GetWord("AUDIT_NO_DATA"));
                            else
                                fire_EndOfData(); //notify audit form
                        }
                    }
                    else
                    {
                        //update dataset!
                        if (_parent_ctrl != null)
                        {
                            // Invoke runs UpdateDataSet synchronously on the thread that owns the
                            // control, so the dataset only changes on that thread. When no parent
                            // control was given, rows are dropped.
                            if (_parent_ctrl.InvokeRequired)
                            {
                                _parent_ctrl.Invoke(new SingleParamDelegate<FixMessage>(UpdateDataSet), msg);
                            }
                            else
                            {
                                UpdateDataSet(msg);
                            }
                        }
                    }
                }
            }
            catch
            {
                fire_Error(_translator.GetWord("AUDIT_UNKNOWN_ERROR"));
            }
        }
        /// <summary>
        /// Copies the reply fields into a new row, joining date and time with a space into
        /// date_string.
        /// </summary>
        private void UpdateDataSet(FixMessage msg)
        {
            AuditDataSet.AuditRow row = _dataset.Audit.NewAuditRow();
            row.status = msg.Get(FixTag.EventAuditLogMsg);
            row.action = msg.Get(FixTag.EventAuditAction);

            string msg_date = msg.Get(FixTag.message_date);
            string msg_time = msg.Get(FixTag.message_time);
            row.date_string = msg_date + " " + msg_time;
            
            row.technical_source = msg.Get(FixTag.TechnicalSource);
            row.msg1 = msg.Get(FixTag.EventAuditLogString);
            row.msg2 = msg.Get(FixTag.ExtendedAuditLogString);

            // Only rows without a technical source get a parsed date. The others keep just
            // date_string.
            if (row.technical_source == string.Empty)
            {
                string tmp = row.date_string;
                // A 16-character time such as "12:34:56.1234567" loses its last four characters,
                // leaving "12:34:56.123", which fits the millisecond pattern below.
                if (msg_time.Length == 16)
                    tmp = row.date_string.Substring(0, row.date_string.Length - 4);

                try
                {
                    row.date = DateTime.ParseExact(tmp, "dd/MM/yyyy HH:mm:ss.fff", null);
                }
                catch
                {
                    // Fallback for times without a fraction. If this also fails, the error is
                    // logged, date stays unset and the row is still added.
                    try
                    {
                        row.date = DateTime.ParseExact(tmp, "dd/MM/yyyy HH:mm:ss", null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LogLevel.Error, "Exception in UpdateDataSet method. The Error is "+ ex.ToString()); 
                    }
                    
                }
                
            }

            // Every added row increments the counter, whether or not its date was parsed.
            _dataset.Audit.AddAuditRow(row);
            _responses_counter++;
        }

        #region IDisposable Members

        /// <summary>
        /// The finalizer runs the same cleanup as Dispose.
        /// </summary>
        ~DataLoader()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated calls harmless. The disposing argument is not
            // consulted, so the finalizer path also touches EventAudit and _userMan.
            if (_disposed)
                return;

            if (EventAudit != null)
            {
                // Unsubscribing before disposing stops further replies from reaching this object.
                EventAudit.UpdateEvent -= new CALRIRIX.Business.InterestHandler.OnUpdate(EventAudit_UpdateEvent);

                EventAudit.Dispose();
                EventAudit = null;
            }

            if (_userMan != null) _userMan.Dispose();

            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because cleanup is already done.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clears the Audit table and resets the counter before sending, so rows and counts from an
        /// earlier request do not mix with the new replies. The sender is the current user name,
        /// and EventAuditRef carries the given reference.
        /// </summary>
        public void send_request(string client_order_id)
        {
            FixMessage msg = new FixMessage();
            msg.Set(FixTag.BeginString, BEGIN_STRING);
            msg.Set(FixTag.MsgType, GET_EVENT_AUDIT_LOG);
            msg.Set(FixTag.MsgSeqNum, "0");
            msg.Set(FixTag.SenderCompID, _userMan.UserName);
            msg.Set(FixTag.EventAuditRef, client_order_id);
            _responses_counter = 0;
            _dataset.Audit.Clear();
            EventAudit.SendMessage(msg, CALRIRIX.Business.UserManager.UserManagerServerName, 1u);
        }
        #endregion

    }

}
