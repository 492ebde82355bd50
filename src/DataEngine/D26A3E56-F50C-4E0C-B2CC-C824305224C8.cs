/*
 * Keeps banknote tallies as lists of denomination entries plus bar codes, and can total, merge,
 * negate and subtract them. Optimize merges entries by denomination, and Dif relies on it to
 * compare two tallies one denomination at a time. TreeTriStateProcessor first records every node's
 * state, then works out each parent's state from its children, and finally hands every result to a
 * caller-supplied setter. The remaining types are enums, a database record mapped through OrmLite
 * attributes and a settings class holding one string.
 */
using static SBProtocol.Result_Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace DataEngine
{
	[Serializable]
	public class ToTalContainer
	{
		/// <summary>
		/// Entries with the same denomination may appear more than once until Optimize merges them.
		/// </summary>
		public List<DenominationContainer> Notes;

		public List<string> BarCodes;

		public bool _WithErrors;

		public bool MustOverWrite { get; set; }

		/// <summary>
		/// Notes and BarCodes get new lists, but the entries are the same objects as in the source,
		/// and MustOverWrite is not copied. Notes must be non-null, because the list constructor
		/// throws on null.
		/// </summary>
		public ToTalContainer Clone()
		{
			return new ToTalContainer
			{
				Notes = new List<DenominationContainer>(Notes),
				_WithErrors = _WithErrors,
				BarCodes = ((BarCodes != null) ? BarCodes.ToList() : null)
			};
		}

		/// <summary>
		/// Appends without merging, so denominations can repeat. Both containers must have non-null
		/// lists, and the added entries are shared with tc.
		/// </summary>
		public void AddTotContainer(ToTalContainer tc)
		{
			Notes.AddRange(tc.Notes);
			BarCodes.AddRange(tc.BarCodes);
		}

		public bool IsEmpty
		{
			get
			{
				if (Notes != null && Notes.Count > 0)
				{
					return false;
				}
				if (BarCodes != null && BarCodes.Count > 0)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Clears only the notes and leaves bar codes in place. Clear empties both.
		/// </summary>
		public void Reset()
		{
			if (Notes != null)
			{
				Notes.Clear();
			}
		}

		public void Clear()
		{
			if (Notes != null)
			{
				Notes.Clear();
			}
			if (BarCodes != null)
			{
				BarCodes.Clear();
			}
		}

		public int NotesCount => Notes?.Sum((DenominationContainer note) => note.NotesCount) ?? 0;

		/// <summary>
		/// Sum of denomination times count, e.g. 2×50 plus 1×20 gives 120. Negated entries lower
		/// the total.
		/// </summary>
		public int NotesTotal => Notes?.Sum((DenominationContainer note) => note.Denomination * note.NotesCount) ?? 0;

		/// <summary>
		/// Makes every count zero or negative and every denomination non-negative. For example,
		/// 3×50 becomes -3×50, and -3×50 stays as it is.
		/// </summary>
		public void Negate()
		{
			if (Notes == null)
			{
				return;
			}
			foreach (DenominationContainer note in Notes)
			{
				note.NotesCount = ((note.NotesCount > 0) ? (-note.NotesCount) : note.NotesCount);
				note.Denomination = Math.Abs(note.Denomination);
			}
		}

		public override string ToString()
		{
			// Any exception while building the text falls back to the default type name.
			try
			{
				string result = NotesCount.ToString() + " / €" + NotesTotal;
				if (BarCodes != null)
				{
					result = result + " / " + BarCodes.Count.ToString() + " Bar codes";
				}
				return result;
			}
			catch
			{
				return base.ToString();
			}
		}

		/// <summary>
		/// Merges entries by denomination while holding a lock on this container. For example,
		/// [50×2, 20×1, 50×3] becomes [50×5, 20×1]. Each denomination gets a new entry, so this
		/// container's own entries stay as they are. _WithErrors is not carried over.
		/// </summary>
		public ToTalContainer Optimize()
		{
			lock (this)
			{
				Dictionary<int, DenominationContainer> totalNotes = new Dictionary<int, DenominationContainer>();
				if (Notes != null)
				{
					Notes.ForEach(delegate(DenominationContainer note)
					{
						if (!totalNotes.ContainsKey(note.Denomination))
						{
							totalNotes.Add(note.Denomination, new DenominationContainer { Denomination = note.Denomination, NotesCount = note.NotesCount });
						}
						else
						{
							totalNotes[note.Denomination].NotesCount += note.NotesCount;
						}
					});
				}
				return new ToTalContainer
				{
					BarCodes = ((BarCodes != null) ? new List<string>(BarCodes) : null),
					Notes = totalNotes.Values.ToList()
				};
			}
		}

		/// <summary>
		/// Bar-code counts are compared only when both lists exist. tc must not be null, because
		/// its NotesTotal is read. Two tallies with different denominations but the same value
		/// count as equal.
		/// </summary>
		public bool EqualsEx(ToTalContainer tc)
		{
			if (BarCodes != null && tc != null && tc.BarCodes != null && BarCodes.Count != tc.BarCodes.Count)
			{
				return false;
			}
			return NotesTotal == tc.NotesTotal;
		}

		/// <summary>
		/// Result holds new count minus old count for each denomination. For example, old {50×2}
		/// and new {50×5, 20×1} give {50×3, 20×1}. A denomination found only in old is added with
		/// its count negated. Both inputs are optimized first; their own entries stay as they are.
		/// </summary>
		public static ToTalContainer Dif(ToTalContainer tc_old, ToTalContainer tc_new)
		{
			ToTalContainer result = new ToTalContainer
			{
				BarCodes = new List<string>(),
				Notes = new List<DenominationContainer>()
			};
			ToTalContainer old_contents = tc_old.Optimize();
			ToTalContainer new_contents = tc_new.Optimize();
			new_contents.Notes.ForEach(delegate(DenominationContainer note)
			{
				DenominationContainer oldNote = old_contents.Notes.Where((DenominationContainer old) => old.Denomination == note.Denomination).FirstOrDefault();
				if (oldNote != null)
				{
					int countDifference = note.NotesCount - oldNote.NotesCount;
					DenominationContainer difference = new DenominationContainer
					{
						Denomination = note.Denomination,
						NotesCount = countDifference
					};
					result.Notes.Add(difference);
				}
				else
				{
					// The entry of new_contents, a merged copy of the new tally, is added as it is.
					result.Notes.Add(note);
				}
			});
			old_contents.Notes.ForEach(delegate(DenominationContainer note)
			{
				if (new_contents.Notes.Where((DenominationContainer newt) => newt.Denomination == note.Denomination).FirstOrDefault() == null)
				{
					DenominationContainer item = new DenominationContainer
					{
						Denomination = note.Denomination,
						NotesCount = -note.NotesCount
					};
					result.Notes.Add(item);
				}
			});
			return result.Optimize();
		}
	}

	public class TreeTriStateProcessor
	{
		private TreeNodeCollection tnc;

		private Func<TreeNode, TreeNodeState> GetNodeState;

		private Dictionary<TreeNode, NodeStateInfo> nodesWithStates = new Dictionary<TreeNode, NodeStateInfo>();

		public TreeTriStateProcessor(TreeNodeCollection tnc)
		{
			this.tnc = tnc;
		}

		/// <summary>
		/// The passes must run in this order, because DoProcess reads dictionary entries that
		/// Process creates. The setter is called once for every node in the tree.
		/// </summary>
		public void Run(Func<TreeNode, TreeNodeState> nodeStateGetter, Action<TreeNode, TreeNodeState> nodeStateSetter)
		{
			nodesWithStates.Clear();
			GetNodeState = nodeStateGetter;
			foreach (TreeNode root in tnc)
			{
				Process(root);
			}
			foreach (TreeNode root in tnc)
			{
				DoProcess(root);
			}
			foreach (NodeStateInfo value in nodesWithStates.Values)
			{
				nodeStateSetter(value.GetNode(), value.GetState());
			}
		}

		private void Process(TreeNode tn)
		{
			TreeNodeState state = GetNodeState(tn);
			NodeStateInfo nodeStateInfo = new NodeStateInfo();
			nodeStateInfo.SetNode(tn);
			nodeStateInfo.SetOriginalState(state);
			// Only leaves get a state here. Parents keep None until DoProcess fills them in.
			if (tn.Nodes.Count == 0)
			{
				nodeStateInfo.SetState(state);
			}
			nodesWithStates.Add(tn, nodeStateInfo);
			foreach (TreeNode node in tn.Nodes)
			{
				Process(node);
			}
		}

		public List<TreeNode> CollectNodesWithTags()
		{
			List<TreeNode> list = new List<TreeNode>();
			CollectNodes(tnc, list);
			return list.Where((TreeNode node) => node.Tag != null).ToList();
		}

		public static TreeNode GetTopNode(TreeNode tn)
		{
			TreeNode parent = tn;
			while (parent.Parent != null)
			{
				parent = parent.Parent;
			}
			return parent;
		}

		/// <summary>
		/// A root gives 0, its child 1, and a null node gives -1.
		/// </summary>
		public static int GetNodeNesting(TreeNode tn)
		{
			if (tn != null)
			{
				int nesting = 0;
				TreeNode treeNode = tn.Parent;
				while (treeNode != null)
				{
					treeNode = treeNode.Parent;
					nesting++;
				}
				return nesting;
			}
			return -1;
		}

		public static List<TreeNode> GetNodes(TreeNodeCollection tnc)
		{
			List<TreeNode> list = new List<TreeNode>();
			CollectNodes(tnc, list);
			return list;
		}

		/// <summary>
		/// Adds the whole level first and then each node's subtree. For roots R1 and R2, the order
		/// is R1, R2, then R1's descendants, then R2's.
		/// </summary>
		public static void CollectNodes(TreeNodeCollection tnc, List<TreeNode> nodes)
		{
			nodes.AddRange(tnc.Cast<TreeNode>().ToList());
			tnc.Cast<TreeNode>().ToList().ForEach(delegate(TreeNode node)
			{
				CollectNodes(node.Nodes, nodes);
			});
		}

		private void DoProcess(TreeNode tn)
		{
			// A node that already has a state is left as it is, so each subtree is worked out only
			// once.
			NodeStateInfo nodeStateInfo = nodesWithStates[tn];
			if (nodeStateInfo.GetState() != TreeNodeState.None)
			{
				return;
			}
			int stateACount = 0;
			int stateBCount = 0;
			foreach (TreeNode node in tn.Nodes)
			{
				NodeStateInfo childInfo = null;
				while (true)
				{
					childInfo = nodesWithStates[node];
					if (childInfo.GetState() != TreeNodeState.None)
					{
						break;
					}
					// Fills in the child's state before it is counted. A leaf whose own state is
					// None ends up as StateA, because 0 of 0 children match.
					DoProcess(node);
				}
				switch (childInfo.GetState())
				{
				case TreeNodeState.StateA:
					stateACount++;
					break;
				case TreeNodeState.StateB:
					stateBCount++;
					break;
				}
			}
			// If every child is StateA, the node becomes StateA. If every child is StateB, it
			// becomes StateB. Any other mix becomes StateA_B, e.g. two StateA children and one
			// StateB child. A StateA_B child counts toward neither, so it always makes its parent
			// StateA_B.
			if (stateACount == tn.Nodes.Count)
			{
				nodeStateInfo.SetState(TreeNodeState.StateA);
			}
			else if (stateBCount == tn.Nodes.Count)
			{
				nodeStateInfo.SetState(TreeNodeState.StateB);
			}
			else
			{
				nodeStateInfo.SetState(TreeNodeState.StateA_B);
			}
		}

		private sealed class NodeStateInfo
		{
			private TreeNode node;

			private TreeNodeState state;

			private TreeNodeState originalState;

			public TreeNode GetNode()
			{
				return node;
			}

			public void SetNode(TreeNode value)
			{
				node = value;
			}

			public TreeNodeState GetState()
			{
				return state;
			}

			public void SetState(TreeNodeState value)
			{
				state = value;
			}

			public TreeNodeState GetOriginalState()
			{
				return originalState;
			}

			public void SetOriginalState(TreeNodeState value)
			{
				originalState = value;
			}
		}
	}

	public enum ClearanceManagerAction
	{
		Save,
		Select
	}

	public enum Actions
	{
		running,
		canceled,
		complete,
		fileNotFound
	}

	/// <summary>
	/// In TreeTriStateProcessor, None means a state has not been worked out yet, and StateA_B marks
	/// a mix of child states.
	/// </summary>
	public enum TreeNodeState
	{
		None,
		StateA,
		StateB,
		StateA_B
	}

	public class UnlockedClearance
	{
		[ServiceStack.DataAnnotations.AutoIncrementAttribute]
		public int Id { get; set; }

		/// <summary>
		/// Indexed foreign key to Clearance. Deleting or changing a clearance's key cascades to
		/// these rows.
		/// </summary>
		[ServiceStack.DataAnnotations.IndexAttribute]
		[ServiceStack.DataAnnotations.ForeignKeyAttribute(typeof(Clearance), OnDelete = "CASCADE", OnUpdate = "CASCADE")]
		public int ClearanceId { get; set; }

		public DateTime Date { get; set; }

		public bool Locked { get; set; }
	}
}

namespace DataEngine.SRC.DeviceFactory
{
	[JObjSaver.LSettAttrib("AbacusAppGeneralSettings.json")]
	public class AbacusAppGeneralSettings : JObjSaver.BaseSettings<AbacusAppGeneralSettings>
	{
		/// <summary>
		/// Kept as a plain string. Nothing here checks its format.
		/// </summary>
		public string NetworkMappedDrive;
	}
}
