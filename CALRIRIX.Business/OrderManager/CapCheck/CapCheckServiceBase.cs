/*
 * A cap check started by SendCapCheckRequest and released by Dispose.
 */
using System;

namespace CALRIRIX.Business.OrderManager
{
  public abstract class CapCheckServiceBase : IDisposable
  {
    public abstract void SendCapCheckRequest();

    public abstract void Dispose();
  }
}
