using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALRIRIX.Business;
using CALRIRIX.Business.AccountManagement;

namespace CALRIRIX.CommonControls.BetInput.Controls
{
  public interface IValidatable
  {
    bool IsValid { get; }
  }

  public delegate void ValidationChangedDelegate(IValidatable validatable, bool isValid);
}

namespace CALRIRIX.CommonControls
{
  using CALRIRIX.CommonControls.BetInput.Controls;

  /// <summary>A combo of the user's accounts; valid when its text names one of them (or always, with AlwaysValid).</summary>
  public class AccountComboBox : ComboBox, IValidatable
  {
    private bool _isValid;

    public bool AlwaysValid { get; set; }
    public Color BackColorWhenValid { get; set; } = SystemColors.Window;
    public bool IGUserOverride { get; set; }
    public bool OnlySelectSubAccounts { get; set; }
    public bool ShowAccounts { get; set; }
    public bool ShowProfiles { get; set; }
    public bool IsValid => _isValid;

    public bool EnableAutoComplete
    {
      get { return AutoCompleteSource == AutoCompleteSource.ListItems; }
      set { AutoCompleteSource = value ? AutoCompleteSource.ListItems : AutoCompleteSource.None; }
    }

    /// <summary>The account the text names; null when it names none.</summary>
    public IAllocationIdentifier SelectedAllocator
    {
      get
      {
        return (OnlySelectSubAccounts ? AccountManager.Instance.SubAccounts : AccountManager.Instance.SubAccounts.Concat(new[] { AccountManager.Instance.MasterAccount }))
          .FirstOrDefault(a => a != null && string.Equals(a.Account, Text.Trim(), StringComparison.OrdinalIgnoreCase));
      }
    }

    public event ValidationChangedDelegate ValidationChanged;

    public void ClearSelection()
    {
      SelectedIndex = -1;
      Text = string.Empty;
    }

    protected override void OnDropDown(EventArgs e)
    {
      if (ShowAccounts && Items.Count == 0)
        Items.AddRange(AccountManager.Instance.SubAccounts.Select(a => (object)a.Account).ToArray());
      base.OnDropDown(e);
    }

    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      bool valid = AlwaysValid || SelectedAllocator != null;
      BackColor = valid ? BackColorWhenValid : Color.LightCoral;
      if (valid == _isValid)
        return;
      _isValid = valid;
      ValidationChanged?.Invoke(this, valid);
    }
  }
}

namespace CALRIRIX.CommonControls.BetInput.AccountManagement.Panels.AccountInfo
{
  using CALRIRIX.Business.AccountManagement.Accounts;
  using CALRIRIX.Business.AccountManagement.Coordination;
  using CALRIRIX.CommonControls.BetInput.Controls;

  /// <summary>The account and its balance details, as text.</summary>
  public class AccountAndBalanceDetailsPanel : UserControl
  {
    private readonly Label _text = new Label { Dock = DockStyle.Fill, ForeColor = Color.White };

    public AccountAndBalanceDetailsPanel()
    {
      Controls.Add(_text);
    }

    public void ClearAccountDetails()
    {
      _text.Text = string.Empty;
    }

    public void SetAccountDetails(IAccountDetails details)
    {
      _text.Text = details == null || details.IsEmptyAccount ? string.Empty : details.Account + "  " + details.Currency;
    }
  }

  /// <summary>The account the bet-input screens share: typing one of the user's accounts looks its details
  /// up and makes it the shared account (through the identity coordinator).</summary>
  public class NewAccountInfoPanel : UserControl
  {
    private readonly AccountComboBox _account = new AccountComboBox { Dock = DockStyle.Left, Width = 160, ShowAccounts = true, OnlySelectSubAccounts = true };
    private readonly Label _text = new Label { Dock = DockStyle.Fill, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleLeft };

    public NewAccountInfoPanel()
    {
      Height = 24;
      Controls.Add(_text);
      Controls.Add(_account);
      _account.ValidationChanged += OnValidationChanged;
      BetInputIdentityCoordinator.Instance.AccountIdentifierChanged += OnAccountIdentifierChanged;
    }

    public bool PositionsMode { get; set; }

    private void OnValidationChanged(IValidatable validatable, bool isValid)
    {
      if (!isValid)
        return;
      var service = new AccountDetailsService();
      service.BeginAccountLookup(_account.SelectedAllocator.Account, ar =>
      {
        IAccountDetails details;
        try
        {
          details = service.EndAccountLookup(ar);
        }
        catch (IdentifierNotFoundException)
        {
          return;
        }
        var coordinator = BetInputIdentityCoordinator.Instance;
        coordinator.BeginAcquireIdentityCoordinationToken(30000, tokenResult =>
        {
          try
          {
            using (var token = coordinator.EndAcquireIdentityCoordinationToken(tokenResult))
              token.Coordinator.Factory.CreateAccountIdentifierService().UpdateIdentifier(new AccountIdentifier(details));
          }
          catch (TokenAcquisitionException)
          {
          }
        }, null);
      }, null);
    }

    private void OnAccountIdentifierChanged(object sender, AccountIdentifierChangedEventArgs e)
    {
      string text = e.Identifier != null && e.Identifier.IsLoaded ? e.Identifier.Details.Account + "  " + e.Identifier.Details.Currency : string.Empty;
      if (IsHandleCreated)
        BeginInvoke((MethodInvoker)(() => _text.Text = text));
    }

    protected override void Dispose(bool disposing)
    {
      BetInputIdentityCoordinator.Instance.AccountIdentifierChanged -= OnAccountIdentifierChanged;
      base.Dispose(disposing);
    }
  }
}

namespace CALRIRIX.CommonControls.BetInput.AccountManagement.Panels.PowerOfAttorney
{
  public class AccountIdentifierLookupFailureEventArgs : EventArgs
  {
  }

  /// <summary>Who holds power of attorney over the shared account; raises IdentifierLookupFailure when
  /// the account's details cannot be found.</summary>
  public class NewPowerOfAttorneyPanel : UserControl
  {
    public NewPowerOfAttorneyPanel()
    {
      Height = 20;
      Business.AccountManagement.Coordination.BetInputIdentityCoordinator.Instance.AccountIdentifierChanged += OnAccountIdentifierChanged;
    }

    public bool PositionsMode { get; set; }

    public event EventHandler<AccountIdentifierLookupFailureEventArgs> IdentifierLookupFailure;

    private void OnAccountIdentifierChanged(object sender, Business.AccountManagement.Coordination.AccountIdentifierChangedEventArgs e)
    {
      if (e.Identifier == null || e.Identifier.IsLoaded)
        return;
      IdentifierLookupFailure?.Invoke(this, new AccountIdentifierLookupFailureEventArgs());
    }

    protected override void Dispose(bool disposing)
    {
      Business.AccountManagement.Coordination.BetInputIdentityCoordinator.Instance.AccountIdentifierChanged -= OnAccountIdentifierChanged;
      base.Dispose(disposing);
    }
  }
}

namespace CALRIRIX.CommonControls.Preferences
{
  /// <summary>The values of the positions screen's launcher option "PositionsSplitter".</summary>
  public static class TheTradebookPreferences
  {
    public const string SPLITTER_MODE_5050 = "5050";
    public const string SPLITTER_MODE_OPEN_POS = "OpenPositions";
    public const string SPLITTER_MODE_ORDERS_TO_OPEN = "OrdersToOpen";
  }
}
