/*
 * Exchange definitions keyed by id, where ids match ignoring case, so "abc" finds the entry stored
 * under "ABC".
 */
using System;
using System.Collections.Generic;

namespace CALRIRIX.Business.Permissions
{
  /// <summary>Exchanges by id.</summary>
  public class ExchangeDefinitionCollection : Dictionary<string, IExchangeDefinition>
  {
    public ExchangeDefinitionCollection() : base(StringComparer.OrdinalIgnoreCase)
    {
    }
  }
}
