using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CALRIRIX.Business.Dictionary.DataModel
{
  /// <summary>The tree of one exchange's hierarchy; each node's Tag is its SymbolEntry and its Name
  /// the entry's path.</summary>
  public class L2TreeControl : TreeView
  {
    private SymbolEntry m_root;
    private bool m_rebuilding;

    public L2TreeControl(SymbolEntry root, string name, Control parent)
    {
      m_root = root;
      Name = name;
      BackColor = Color.Black;
      ForeColor = Color.White;
      BorderStyle = BorderStyle.None;
      HideSelection = false;
      ShowLines = false;
      ContextMenuStrip = parent?.ContextMenuStrip;
      AddChildren(Nodes, root);
    }

    /// <summary>Shows an entry's new content: the exchange's whole tree or one branch of it.</summary>
    public void ActionNodeUpdate(SymbolEntry update)
    {
      if (update == null)
        return;
      // The rebuild selects nothing: the user's node is selected again by its path (none once its
      // branch is gone), and the selections that clearing the nodes raises are not handed on.
      string selected = SelectedNode?.Name;
      m_rebuilding = true;
      BeginUpdate();
      try
      {
        if (update.Path == m_root.Path)
        {
          m_root = update;
          Nodes.Clear();
          AddChildren(Nodes, update);
        }
        else
        {
          var found = Nodes.Find(update.Path, true);
          if (found.Length > 0)
          {
            found[0].Tag = update;
            found[0].Text = update.DisplayName;
            found[0].Nodes.Clear();
            AddChildren(found[0].Nodes, update);
          }
        }
      }
      finally
      {
        var found = selected == null ? new TreeNode[0] : Nodes.Find(selected, true);
        SelectedNode = found.Length > 0 ? found[0] : null;
        EndUpdate();
        m_rebuilding = false;
      }
    }

    protected override void OnAfterSelect(TreeViewEventArgs e)
    {
      if (!m_rebuilding)
        base.OnAfterSelect(e);
    }

    public void DeleteNodes(List<SymbolEntry> entries)
    {
      BeginUpdate();
      try
      {
        foreach (var entry in entries)
          foreach (var node in Nodes.Find(entry.Path, true))
            node.Remove();
      }
      finally
      {
        EndUpdate();
      }
    }

    private static void AddChildren(TreeNodeCollection nodes, SymbolEntry entry)
    {
      if (entry.Children == null)
        return;
      foreach (var child in entry.Children)
      {
        var node = new TreeNode(child.DisplayName) { Name = child.Path, Tag = child };
        nodes.Add(node);
        AddChildren(node.Nodes, child);
      }
    }
  }
}
