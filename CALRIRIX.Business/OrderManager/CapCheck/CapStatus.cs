/*
 * The states of a cap check; PositionCapCheckService reports Running, then Success, Failed or
 * Timeout.
 */
namespace CALRIRIX.Business.OrderManager
{
  public enum CapStatus
  {
    Unknown,
    Running,
    Success,
    Failed,
    Timeout
  }
}
