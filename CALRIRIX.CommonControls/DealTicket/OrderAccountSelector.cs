using System;
using System.Linq;
using CALRIRIX.Business;

namespace CALRIRIX.CommonControls.DealTicket
{
  /// <summary>The account combo of an order ticket: its items are the accounts themselves (allocation identifiers).</summary>
  public class OrderAccountSelector : AccountComboBox
  {
    public bool AccountFundingRestrictionsMode { get; set; }
    public bool IsAccountCompatible { get; set; }
    public bool IsBetInput { get; set; }
    public bool IsDefaultAccountSelector { get; set; }

    public OrderAccountSelector()
    {
      DisplayMember = "Account";
    }

    /// <summary>Chooses the account of that name (the master account for "Master").</summary>
    public void SetSelection(string account)
    {
      Fill();
      var manager = AccountManager.Instance;
      var chosen = account == "Master" ? manager.MasterAccount : manager.GetAccount(account);
      SelectedItem = Items.Cast<object>().FirstOrDefault(i => i == chosen);
    }

    protected override void OnDropDown(EventArgs e)
    {
      Fill();
      base.OnDropDown(e);
    }

    private void Fill()
    {
      if (Items.Count > 0 || !ShowAccounts)
        return;
      var manager = AccountManager.Instance;
      foreach (var account in OnlySelectSubAccounts ? manager.SubAccounts : manager.SubAccounts.Concat(new AccountDefinition[] { manager.MasterAccount }).Where(a => a != null))
        Items.Add(account);
    }
  }
}
