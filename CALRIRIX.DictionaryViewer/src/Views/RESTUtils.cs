/*
 * Maps instrument hierarchy paths, whose parts are joined by "#" with the exchange first, onto
 * WinForms TreeView nodes and keeps those trees in step with server data.
 * PopulateTreeViewFromHierarchyResponse fills one branch from a protobuf Struct. It uses
 * IterateTree for folder levels and leaves a "Loading..." child to mark a branch whose children
 * are not loaded yet. The add and remove update handlers split the path into exchange and
 * remainder, and pick that exchange's TreeView from the caller's dictionary. They then convert the
 * remainder to that tree's separator and locate the node with GetNodeFromTreeWithPath.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Google.Protobuf.WellKnownTypes;
using CALRIRIX.GeneralFunctionLibrary.Logger;
using CALRIRIX.Protobuf.Models;

#endregion

namespace CALRIRIX.DictionaryViewer.Views
{
	public class RESTUtils
	{
		/// <summary>
		/// Drops everything up to and including the first "#": "EX#A#B" gives "A#B". A path with no
		/// "#" gives an empty string, not the path itself.
		/// </summary>
		public static string GetPathWithNoExchange(string path)
		{
			if (string.IsNullOrEmpty(path)) return string.Empty;
			var retPath = string.Empty;
			var exchnIdx = path.IndexOf("#", StringComparison.Ordinal);
			if (exchnIdx > -1)
			{
				retPath = path.Substring(exchnIdx+1);
			}

			return retPath;
		}

		public static string ConvertToTreeViewPath(string path, string seperator)
		{
			var replaced = path.Replace("#", seperator);
			return replaced;
		}

		public string ConvertToAPIPath(string path, string seperator)
		{
			var replaced = path.Replace(seperator, "#");
			return replaced;
		}

		/// <summary>
		/// Returns the text before the first "#": "EX#A#B" gives "EX". With no "#", the whole path
		/// is taken as the exchange.
		/// </summary>
		public static string GetExchange(string path)
		{
			if (string.IsNullOrEmpty(path)) return string.Empty;

			string exchange = path;
			var exchnIdx = path.IndexOf("#", StringComparison.Ordinal);
			if (exchnIdx != -1)
			{
				exchange = path.Substring(0, exchnIdx);
			}

			return exchange;
		}

		/// <summary>
		/// Image list positions used as node image indices; instrument nodes get IconStockNormal
		/// and IconStockSelected.
		/// </summary>
		public const int IconFolderClosed = 0;
		public const int IconFolderOpen = 1;
		public const int IconStockNormal = 2;
		public const int IconStockSelected = 3;

		public static void AddItemToTreeView(TreeView tree, string path, string symbol, string description, int indexNormalIcon, int indexSelectedIcon)
		{
			var node = GetNodeFromTreeWithPath(tree, path);
			// A branch not loaded yet gets the instrument with its level; one that holds it keeps one copy.
			if (node != null && node.FirstNode?.Text != "Loading..." && !node.Nodes.Cast<TreeNode>().Any(n => n.Tag as string == symbol))
			{
				// Text and Name both hold the description, so Name lookups find this node by
				// description, while duplicates are detected by the symbol in Tag.
				var newNode = new TreeNode(description);
				newNode.Tag   = symbol;
				newNode.Name  = description;
				newNode.ImageIndex = indexNormalIcon;
				newNode.SelectedImageIndex = indexSelectedIcon;
				node.Nodes.Add(newNode);
			}
		}

		/// <summary>
		/// Walks the tree by node Name for every level except the last, which is matched by Tag
		/// (the instrument symbol) first; returns null when a part is not found.
		/// </summary>
		public static TreeNode GetNodeFromTreeWithPath(TreeView tree, string path)
		{
			string pathSeparator = tree.PathSeparator;
			// With "\" as separator, "A\B\SYM" gives A, B, SYM: A is looked up among the roots, B
			// by Name under A, and SYM by Tag, then by Name, under B.
			List<string> parts = SplitStringWithString(path, tree.PathSeparator);
			TreeNode returnNode = null;
			if (parts.Count > 0)
			{
				var parentNode = tree.Nodes[parts[0]];
				if (parentNode != null)
				{
					int partsIndex = 1;
					while (partsIndex < parts.Count)
					{
						// The last part may be a symbol held in Tag rather than a Name: the child whose
						// Tag matches is taken, else the child of that Name (null when there is none).
						if (partsIndex == parts.Count - 1)
						{
							TreeNode match = null;
							foreach (System.Windows.Forms.TreeNode node in parentNode.Nodes)
							{
								if (node.Tag as string == parts[partsIndex])
								{
									match = node;
									break;
								}
							}
							parentNode = match ?? parentNode.Nodes[parts[partsIndex]];
							partsIndex++;
						}
						else
						{
							parentNode = parentNode.Nodes[parts[partsIndex]];
							// A missing middle level ends the walk, and the method returns null.
							if (parentNode == null)
							{
								break;
							}
							partsIndex++;
						}
					}

					if (parentNode != null)
						returnNode = parentNode;
				}
			}

			return returnNode;
		}

		/// <summary>
		/// The next part begins one character past each match: "A\B\C" with "\" gives A, B, C. An
		/// empty input gives one empty part, and a trailing separator adds an empty last part.
		/// </summary>
		public static List<string> SplitStringWithString(string stringToSplit, string pattern)
		{
			var init = 0;
			var ind = stringToSplit.IndexOf(pattern, StringComparison.Ordinal);
			var res = new List<string>();
			while (ind != -1)
			{
				res.Add(stringToSplit.Substring(init, ind - init));
				init = ind + 1;
				ind = stringToSplit.IndexOf(pattern, init, StringComparison.Ordinal);
			}
			res.Add(stringToSplit.Substring(init));
			return res;
		}
		public static void RemoveItemFromTreeView(TreeView tree, string path, string symbol)
		{
			// The path includes the instrument's own level, so the node found is the instrument
			// itself, and it is removed along with any children.
			var node = GetNodeFromTreeWithPath(tree, path);
			if (node != null)
				node.Remove();
		}
		public static void PopulateTreeViewFromHierarchyResponse(HierarchyTree tree,
		                                                         TreeView activeTree,
		                                                         List<string> levels,
		                                                         string exchange)
		{
			// levels names the branch from a root node downward by node Name, and each level must
			// exist under the previous one.
			var node = activeTree.Nodes[levels[0]];
			for (int i = 1; i < levels.Count; i++)
			{
				node = node.Nodes[levels[i]];
			}

			if (tree?.Tree == null) return;
			if (tree.Tree.Fields == null) return;
			if (!tree.Tree.Fields.ContainsKey(exchange)) return; //Exchanges don't match.

			if (tree.Tree.Fields[exchange].StructValue == null) return;
			if (tree.Tree.Fields[exchange].StructValue.Fields == null) return;

			activeTree.BeginUpdate();
			try
			{
				// The branch's first child is removed before filling; IterateTree leaves a
				// "Loading..." placeholder as the only child of an unloaded branch.
				node.FirstNode.Remove();
				var branch = tree.Tree.Fields[exchange].StructValue;
				// Consumes the caller's levels list: each entry selects the next nested Struct
				// under the exchange, so the list is empty afterwards.
				while (levels.Count > 0)
				{
					branch = branch.Fields[levels[0]].StructValue;
					levels.RemoveAt(0);
				}

				bool isEndOfBranch = false;
				// Only the first child in key order is inspected. If it carries
				// securityDescription or market, the whole branch is treated as instrument
				// entries; otherwise it is treated as folders.
				if (branch.Fields.Count > 0)
				{
					foreach (var childItem in branch.Fields.OrderBy(f => f.Key))
					{
						isEndOfBranch = childItem.Value.StructValue.Fields.ContainsKey("securityDescription");
						isEndOfBranch = isEndOfBranch || childItem.Value.StructValue.Fields.ContainsKey("market");
						break;
					}
				}
				if (!isEndOfBranch)
				{
					IterateTree(branch, node, 0);
				}
				else
				{
					foreach (var childItem in branch.Fields.OrderBy(f => f.Key))
					{
						var key = childItem.Key;
						Value value = null;
						// Node text comes from securityDescription, falling back to market. The
						// child key, the symbol, goes into Tag, which GetNodeFromTreeWithPath and
						// AddItemToTreeView match against.
						if (childItem.Value.StructValue.Fields.TryGetValue("securityDescription", out value) 
						    || childItem.Value.StructValue.Fields.TryGetValue("market", out value))
						{
							var newNode = new TreeNode(value.StringValue);
							newNode.Tag = key;
							newNode.Name = value.StringValue;
							newNode.ImageIndex = IconStockNormal;
							newNode.SelectedImageIndex = IconStockSelected;
							node.Nodes.Add(newNode);
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				// EndUpdate runs in finally, so the tree resumes drawing even when a missing field
				// throws inside the try and the exception is swallowed.
				activeTree.EndUpdate();
			}
		}

		public const int MaxTreeRecursion = 100;
		internal static void IterateTree(Struct structValue, TreeNode branchNode, int recursionLevel)
		{
			// Stops descending after 100 nested calls and logs the node name, so a very deep
			// structure cannot exhaust the stack.
			if (recursionLevel == MaxTreeRecursion)
			{
				Logger.LogError("IterateTree MaxTreeRecursion limit reached at " + branchNode.Name);
				return;
			}

			// An empty Struct means the level's children are not loaded yet. The placeholder makes
			// the node expandable and is what AddItemToTreeView checks for.
			if (structValue.Fields.Count == 0)
			{
				var loadingNode = new TreeNode("Loading...");
				branchNode.Nodes.Add(loadingNode);
			}

			// Incremented once before the loop, so all siblings recurse with the same level.
			recursionLevel++;

			foreach (var childItem in structValue.Fields.OrderBy(f => f.Key))
			{
				var key = childItem.Key;
				var itemValue = childItem.Value;
				var newNode = new TreeNode(key);
				newNode.Name = key;
				branchNode.Nodes.Add(newNode);
				IterateTree(itemValue.StructValue, newNode, recursionLevel);
			}
		}

		public static void HandleInstrumentUpdateEventAdded(InstrumentUpdate instrumentUpdate, Dictionary<string, TreeView> restTreeViewsDictionary)
		{
			if (instrumentUpdate == null) return;
			if (string.IsNullOrEmpty(instrumentUpdate.HierarchyPath)) return;

			var path = instrumentUpdate.HierarchyPath;
			var exchange = RESTUtils.GetExchange(path);
			path = RESTUtils.GetPathWithNoExchange(path); //Strip exchange.
			// Drops the instrument's own level, leaving the branch it goes under. A remainder with
			// no "#" is kept unchanged.
			path = RESTUtils.GetPathWithNoLeafREST(path);
			if (!string.IsNullOrEmpty(path))
			{
				TreeView activeTree = null;
				if (restTreeViewsDictionary.TryGetValue(exchange, out activeTree))
				{
					var treePath = ConvertToTreeViewPath(path, activeTree.PathSeparator);
					var symbol = instrumentUpdate.Instrument.Identifier.Value;
					var desc = instrumentUpdate.Instrument.SecurityDescription;
					AddItemToTreeView(activeTree, treePath, symbol, desc, RESTUtils.IconStockNormal, RESTUtils.IconStockSelected);
				}
			}
		}

		/// <summary>
		/// Joins the parts with "#" and no trailing separator: ["EX","A"] gives "EX#A", and an
		/// empty list gives an empty string.
		/// </summary>
		public static string AssemblePath(List<string> pathList)
		{
			var pathStr = string.Empty;
			for (int i = 0; i < pathList.Count; i++)
			{
				pathStr += pathList[i];
				if(i < pathList.Count - 1)
					pathStr += "#";
			}
			return pathStr;
		}

		public static string GetPathWithNoLeafREST(string path)
		{
			if (string.IsNullOrEmpty(path)) return string.Empty;
			// Cuts at the last "#": "A#B#SYM" gives "A#B".
			int lastIndex = path.LastIndexOf("#");
			if (lastIndex == -1) return path;
			path = path.Substring(0, lastIndex);
			return path;
		}
		public static void HandleInstrumentUpdateEventRemoved(InstrumentUpdate instrumentUpdate, Dictionary<string, TreeView> restTreeViewsDictionary)
		{
			if (instrumentUpdate == null) return;
			if (string.IsNullOrEmpty(instrumentUpdate.OldHierarchyPath)) return;

			// Unlike the add handler, this keeps the leaf, so "EX#A#B#SYM" gives tree path
			// "A\B\SYM" with a "\" separator, and the last part is matched against the
			// instrument's Tag.
			var path = instrumentUpdate.OldHierarchyPath;
			var exchange = RESTUtils.GetExchange(path);
			path = RESTUtils.GetPathWithNoExchange(path); //Strip exchange.
			TreeView activeTree = null;
			if (restTreeViewsDictionary.TryGetValue(exchange, out activeTree))
			{
				var treePath = ConvertToTreeViewPath(path, activeTree.PathSeparator);
				var symbol = string.Empty;
				RemoveItemFromTreeView(activeTree, treePath, symbol);
			}
		}
	}
}
