/*
 * TreeTriStateProcessor first records every node's state, then works out each parent's state from
 * its children, and finally hands every result to a caller-supplied setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DataEngine
{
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
}
