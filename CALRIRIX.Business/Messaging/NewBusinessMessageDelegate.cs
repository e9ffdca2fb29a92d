/*
 * Callback with each server message's text, type, sequence number and host:port.
 */
namespace CALRIRIX.Messaging.Delegates
{
  public delegate void NewBusinessMessageDelegate(string message, string group, uint messageId, string server);
}
