/*
 * Supplies account drop-down editors for a row's Account cell, chosen by the kind of instrument
 * the row holds. One instance is created on first access and builds three editors once, from
 * AccountManager's CFD, physical and full sub-account lists, so their items are fixed at that
 * time. GetComboBox hands out one of these shared editors and resizes its drop-down to the Account
 * column on each call.
 */
using System.Collections.Generic;
using System.Drawing;
using CALRIRIX.Business;
using CALRIRIX.VisualStyle.PreDefinedColours;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;

namespace CALRIRIX.WatchlistPro
{
    internal sealed class SubAccounts
    {
        private readonly Xceed.Grid.Editors.ComboBoxEditor _cfdSubAccountsCombo;
        private readonly Xceed.Grid.Editors.ComboBoxEditor _physicalSubAccountsCombo;
        private readonly Xceed.Grid.Editors.ComboBoxEditor _allSubAccountsCombo;
        private static readonly SubAccounts _instance;
        private readonly bool _iGuser;

        /// <summary>
        /// The static constructor builds the single instance the first time the class is used.
        /// </summary>
        static SubAccounts()
        {
            _instance = new SubAccounts();
        }

        private SubAccounts()
        {
            _iGuser = UserManager.IsIGUser;
            var accountManager = AccountManager.Instance;
            var masterAccountDefinition = accountManager.MasterAccount;
            var cfdSubAccounts = accountManager.CFDSubAccounts;
            var physicalSubAccounts = accountManager.PhysicalSubAccounts;
            var subAccounts = accountManager.SubAccounts;

            _cfdSubAccountsCombo = CreateComboBoxEditor(cfdSubAccounts, masterAccountDefinition);
            _physicalSubAccountsCombo = CreateComboBoxEditor(physicalSubAccounts, masterAccountDefinition);
            _allSubAccountsCombo = CreateComboBoxEditor(subAccounts, masterAccountDefinition);
        }

        internal static SubAccounts Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Returns a shared editor, so the drop-down size set here applies to every cell using the
        /// same editor until the next call.
        /// </summary>
        internal ComboBoxEditor GetComboBox(InstrumentDefinitionClass instrument, CellList cells)
        {
            var comboBoxEditor = new ComboBoxEditor();

            // Instruments that are both CFD and physical get the full list, checked before the
            // single-kind cases.
            if (instrument.IsCFD && instrument.IsPhysical)
            {
                comboBoxEditor = _allSubAccountsCombo;
            }
            else if (instrument.IsCFD)
            {
                comboBoxEditor = _cfdSubAccountsCombo;
            }
            else if (instrument.IsPhysical)
            {
                comboBoxEditor = _physicalSubAccountsCombo;
            }
            else if (instrument.IsBetting || string.IsNullOrEmpty(instrument.SiteType))
            {
                comboBoxEditor = _allSubAccountsCombo;
            }

            // Drop-down height is one font height per item plus one, capped at seven: with font
            // height 13, 3 items give 52 and 6 items give 91.
            var height = (comboBoxEditor.Items.Count > 4) ? cells["Account"].Font.Height*7 : cells["Account"].Font.Height*(comboBoxEditor.Items.Count + 1);
            comboBoxEditor.TemplateControl.DropDownSize = new Size(cells["Account"].ParentColumn.Width, height);
 
            return comboBoxEditor;
        }

        /// <summary>
        /// Free text entry is allowed only for IG users, and items are sorted ascending by the
        /// single Account column.
        /// </summary>
        private ComboBoxEditor CreateComboBoxEditor(IEnumerable<AccountDefinition> subAccounts, MasterAccountDefinition masterAccountDefinition)
        {
            var temp = new ComboBoxEditor
            {
                TemplateControl = { AllowFreeText = _iGuser },
                Columns =
                {
                    new ColumnInfo("Account", typeof(string), 0, ColumnSortDirection.Ascending)
                }
            };


            temp.TemplateControl.DropDownControl.ForeColor = L2ScreenColours.L2ForeColor;
            temp.TemplateControl.DropDownControl.BackColor = L2ScreenColours.L2BackColor;
            temp.TemplateControl.DropDownControl.ScrollBars = GridScrollBars.Vertical;

            foreach (var subAccount in subAccounts)
            {
                // For IG users the master account appears as "MASTER"; every other account shows
                // as "Account - AccountID".
                if (_iGuser && subAccount.Account == masterAccountDefinition.Account)
                {
                    temp.Items.Add(new ComboBoxItem("MASTER"));
                }
                else
                {
                    temp.Items.Add(new ComboBoxItem(subAccount.Account + " - " + subAccount.AccountID));
                }
            }
            
            return temp;
        }
    }
}
