/*
 * A begin/end pair: EndAccountLookup takes the IAsyncResult that BeginAccountLookup returned and
 * yields the details.
 */
using System;

namespace CALRIRIX.Business.AccountManagement.Accounts
{
  /// <summary>Looks an account's details up (asynchronously).</summary>
  public interface IAccountDetailsService
  {
    IAsyncResult BeginAccountLookup(string account, AsyncCallback callback, object state);
    IAccountDetails EndAccountLookup(IAsyncResult result);
  }
}
