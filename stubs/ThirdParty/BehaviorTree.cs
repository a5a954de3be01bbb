// Plain stand-in of the behaviour-tree library's base classes (node, precondition, running
// status), holding only what src/BehaviorTree/BevNodeWeightedRandomSelector.cs uses.
using System.Collections.Generic;

namespace BehaviorTree
{
	/// <summary>
	/// Negative values are errors.
	/// </summary>
	public enum BevRunningStatus
	{
		k_BRS_Error = -1,
		k_BRS_Executing = 0,
		k_BRS_Finish = 1,
	}

	/// <summary>
	/// A node runs only when its precondition (if any) holds for the input.
	/// </summary>
	public abstract class BevNodePrecondition
	{
		public abstract bool ExternalCondition(object input);
	}

	public class BevNode
	{
		protected List<BevNode> mao_ChildNodeList = new List<BevNode>();
		protected int mul_ChildNodeCount;
		protected BevNode mo_ParentNode;
		protected BevNodePrecondition mo_NodePrecondition;

		public BevNode(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition)
		{
			mo_ParentNode = _o_ParentNode;
			mo_NodePrecondition = _o_NodePrecondition;
		}

		public BevNode AddChildNode(BevNode _o_ChildNode)
		{
			mao_ChildNodeList.Add(_o_ChildNode);
			mul_ChildNodeCount = mao_ChildNodeList.Count;
			_o_ChildNode.mo_ParentNode = this;
			return this;
		}

		public bool Evaluate(object input)
		{
			return (mo_NodePrecondition == null || mo_NodePrecondition.ExternalCondition(input)) && _DoEvaluate(input);
		}

		public void Transition(object input)
		{
			_DoTransition(input);
		}

		public BevRunningStatus Tick(object input, object output)
		{
			return _DoTick(input, output);
		}

		protected bool _bCheckIndex(int index)
		{
			return index >= 0 && index < mul_ChildNodeCount;
		}

		protected virtual bool _DoEvaluate(object input)
		{
			return true;
		}

		protected virtual void _DoTransition(object input)
		{
		}

		protected virtual BevRunningStatus _DoTick(object input, object output)
		{
			return BevRunningStatus.k_BRS_Finish;
		}
	}
}
