using System;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;

namespace CALRIRIX.CommonControls
{
  /// <summary>A tool strip combo box of the user's accounts (loaded when first asked for).</summary>
  public class ToolStripAccountComboBox : ToolStripComboBox
  {
    public bool OnlySelectSubAccounts { get; set; }
    public bool ShowAccounts { get; set; } = true;
    public bool ShowProfiles { get; set; }

    public int Count
    {
      get { Fill(); return Items.Count; }
    }

    /// <summary>The chosen account, else the first one; null without accounts.</summary>
    public IAllocationIdentifier SelectedAllocator
    {
      get
      {
        Fill();
        return AccountManager.Instance.GetAccount((SelectedItem ?? (Items.Count > 0 ? Items[0] : null)) as string);
      }
    }

    /// <summary>True once the accounts are listed and one of them is chosen.</summary>
    public bool IsValid => Items.Count > 0 && SelectedItem != null;

    /// <summary>Chooses the account (or profile) of that name, when it is listed.</summary>
    public void SetSelection(string account)
    {
      Fill();
      int index = Items.IndexOf(account);
      if (index >= 0)
        SelectedIndex = index;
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
      var accounts = OnlySelectSubAccounts ? manager.SubAccounts : manager.SubAccounts.Concat(new AccountDefinition[] { manager.MasterAccount }.Where(a => a != null));
      foreach (var account in accounts)
        Items.Add(account.Account);
    }
  }
}
