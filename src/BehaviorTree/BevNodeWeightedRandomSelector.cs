/*
 * A behavior-tree selector that draws one child at random, in proportion to the weight given when
 * that child was added. It keeps running that child across ticks until the child finishes, returns
 * a negative status, or the node transitions. The value 16 in mui_CurrentNodeIndex means no child
 * is chosen. _DoEvaluate draws only in that state, and _DoTick and _DoTransition put it back.
 * Weights sit in a fixed 16-slot array that AddChildNode fills in step with the base class's child
 * list.
 */
using System.Diagnostics;

namespace BehaviorTree
{
    /// <summary>
    /// 带权重的孩子节点选择器(每个孩子节点添加时带一个权重)
    /// </summary>
    public class BevNodeWeightedRandomSelector : BevNode
    {
        /// <summary>
        /// Slot i holds the weight of child i, which caps the node at 16 children.
        /// </summary>
        protected float[] weightList = new float[16];
        protected int mui_CurrentNodeIndex;

        public BevNodeWeightedRandomSelector(BevNode _o_ParentNode)
            : this(_o_ParentNode, null)
        {

        }

        public BevNodeWeightedRandomSelector(BevNode _o_ParentNode, BevNodePrecondition _o_NodePrecondition)
            : base(_o_ParentNode, _o_NodePrecondition)
        {
            // Starts with no child chosen, so the first evaluation draws.
            mui_CurrentNodeIndex = 16;
        }

        public BevNodeWeightedRandomSelector AddChildNode(BevNode _o_ChildNode, float weight)
        {
            // The check runs before the write so weightList is never indexed past 15. Returning
            // null instead of this breaks a chained call.
            if (mul_ChildNodeCount == 16)
            {
                UnityEngine.Debug.LogWarning("too much children");
                return null;
            }
            // The weight is stored at the current child count, which is read before the base
            // AddChildNode call adds the child.
            weightList[mul_ChildNodeCount] = weight;
            AddChildNode(_o_ChildNode);
            return this;
        }

        #region implement from base class
        /// <summary>
        /// 评估是否接纳
        /// </summary>
        /// <param name="input">输入参数</param>
        protected override bool _DoEvaluate(object input)
        {
            if (mui_CurrentNodeIndex == 16)
            {
                // Normalizes the weights to rates that sum to 1. For example, weights 1 and 3 give
                // a total of 4 and rates 0.25 and 0.75. If every weight is zero, the rates are
                // NaN, no comparison below succeeds, and the last child is chosen.
                float[] weightRateList = new float[mul_ChildNodeCount];
                float totolWeight = 0.0f;
                for (int i = 0; i < mul_ChildNodeCount; i++)
                {
                    totolWeight += weightList[i];
                }

                for (int i = 0; i < mul_ChildNodeCount; i++)
                {
                    weightRateList[i] = weightList[i] / totolWeight;
                }

                // Picks a child by weight; the last child takes any rounding remainder.
                float pick = UnityEngine.Random.Range(0f, 1f);
                // The loop stops as soon as an index is set. With pick 0.4 and rates 0.25 and
                // 0.75: 0.4 minus 0.25 is 0.15, which is not below zero; 0.15 minus 0.75 is -0.6,
                // so child 1 is chosen.
                for (int i = 0; i < mul_ChildNodeCount && mui_CurrentNodeIndex == 16; i++)
                {
                    pick -= weightRateList[i];
                    if (pick < 0 || i == mul_ChildNodeCount - 1)
                    {
                        mui_CurrentNodeIndex = i;
                    }
                }
            }

            // The drawn index is kept even when the child's evaluation returns false, so the next
            // evaluation retries the same child instead of drawing again.
            if (_bCheckIndex(mui_CurrentNodeIndex))
            {
                return mao_ChildNodeList[mui_CurrentNodeIndex].Evaluate(input);
            }
            return false;
        }

        protected override void _DoTransition(object input)
        {
            if (_bCheckIndex(mui_CurrentNodeIndex))
            {
                BevNode child = mao_ChildNodeList[mui_CurrentNodeIndex];
                child.Transition(input);
            }
            // Clears the choice so the next evaluation makes a fresh weighted draw.
            mui_CurrentNodeIndex = 16;
        }

        protected override BevRunningStatus _DoTick(object input, object output)
        {
            BevRunningStatus ret = BevRunningStatus.k_BRS_Finish;

            // There is no index check here; this relies on _DoEvaluate having set a valid child
            // first.
            BevNode node = mao_ChildNodeList[mui_CurrentNodeIndex];
            ret = node.Tick(input, output);
            // A finished child is reported upward as Executing, so this method never returns
            // Finish. The next evaluation then draws a new child.
            if (ret == BevRunningStatus.k_BRS_Finish)
            {
                mui_CurrentNodeIndex = 16;
                ret = BevRunningStatus.k_BRS_Executing;
            }

            // Negative statuses also clear the choice, and they are passed up unchanged.
            if (ret < 0)
            {
                mui_CurrentNodeIndex = 16;
            }
            return ret;
        }
        #endregion
    }
}
