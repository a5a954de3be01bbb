/*
 * Unit checks for shared helpers: a priority queue ordered by a supplied comparer, distance and
 * rank arithmetic, a weighted random behaviour-tree selector, and DistanceRandom's waypoint picks
 * around a player. Each test builds its objects directly; the DistanceRandom test takes its
 * MapInfo from a built level 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using zentalin.Util;

public class RulesTests
{
	/// <summary>
	/// Compares b to a, reversing the natural order, so the queue's top is the smallest value.
	/// </summary>
	class Smallest : IComparer<int?> { public int Compare(int? a, int? b) { return b.Value.CompareTo(a.Value); } }

	[Fact]
	public void PriorityQueueGivesSmallestFirstAndRemovesAnySlot()
	{
		var pq = new PriorityQueue<int?>(new Smallest());
		foreach (int v in new[] { 7, 3, 9, 1, 5, 8 }) pq.Push(v);
		Assert.Equal(1, pq.Top());
		int slot = -1;
		// Slots follow heap layout, not push order, so the slot holding 5 is found by scanning.
		for (int i = 0; i < pq.Count; i++) if (pq.getValue(i) == 5) slot = i;
		// Removing from a middle slot must keep the heap, as the remaining pops 1, 3, 7, 8, 9
		// show.
		Assert.Equal(5, pq.Pop(slot));
		var order = new List<int>();
		while (!pq.isEmpty()) order.Add(pq.Pop().Value);
		Assert.Equal(new[] { 1, 3, 7, 8, 9 }, order);
	}

	[Fact]
	public void PriorityQueueRanksNullLowest()
	{
		var pq = new PriorityQueue<int?>(new Smallest());
		pq.Push(null); pq.Push(4);
		Assert.Equal(4, pq.Pop());
		Assert.Null(pq.Pop());
	}

	[Fact]
	public void MyMathfDistancesAndRankPoints()
	{
		// 7 is |3| + |-4|; the y of 9 is not counted.
		Assert.Equal(7f, MyMathf.HuffDis(new Vector3(3, 9, -4)));
		Assert.Equal(36f, MyMathf.getCarSpeed(new Vector3(10, 0, 0)));
		Assert.Equal(1, MyMathf.pow(5, 0));
		var wp = new GameObject("wp").transform;
		Assert.Equal(20012f, MyMathf.CalcRankPoint(30, 28, new Vector3(12, 0, 5), wp), 3);
		// From a point to a road: beside it the perpendicular, past its end the nearer end.
		Assert.Equal(6f, Util.getPointToEdgeDistance(new Vector3(4, 0, 6), Vector3.zero, new Vector3(10, 0, 0)), 3);
		// The point lies before the segment's start, so the distance is to the origin: sqrt(9 +
		// 16) = 5.
		Assert.Equal(5f, Util.getPointToEdgeDistance(new Vector3(-3, 0, 4), Vector3.zero, new Vector3(10, 0, 0)), 3);
	}

	class Leaf : BehaviorTree.BevNode
	{
		public int ticks;
		public Leaf() : base(null, null) { }
		/// <summary>
		/// Always executing, so each round's Transition is what lets the selector draw a child
		/// again.
		/// </summary>
		protected override BehaviorTree.BevRunningStatus _DoTick(object input, object output) { ticks++; return BehaviorTree.BevRunningStatus.k_BRS_Executing; }
	}

	[Fact]
	public void WeightedRandomSelectorRunsChildrenByTheirWeights()
	{
		// A fixed seed makes the 400 draws repeatable.
		Random.seed = 1;
		var leaves = new[] { new Leaf(), new Leaf(), new Leaf() };
		var selector = new BehaviorTree.BevNodeWeightedRandomSelector(null);
		// Weights 1, 0, 3: the zero-weight child is never run, and the third should get about 3/4
		// of 400, 300.
		selector.AddChildNode(leaves[0], 1).AddChildNode(leaves[1], 0).AddChildNode(leaves[2], 3);
		for (int i = 0; i < 400; i++)
		{
			Assert.True(selector.Evaluate(null));
			Assert.Equal(BehaviorTree.BevRunningStatus.k_BRS_Executing, selector.Tick(null, null));
			selector.Transition(null);
		}
		Assert.Equal(0, leaves[1].ticks);
		Assert.Equal(400, leaves[0].ticks + leaves[2].ticks);
		Assert.InRange(leaves[2].ticks, 260, 340);
	}

	[Fact]
	public void DistanceRandomPicksWaypointsBetweenItsLimitsAndAwayFromReservedOnes()
	{
		MapInfo map = LevelScene.Build(0).map;
		var player = new GameObject("player").transform;
		player.position = map.getWayPoint(1);
		var pick = new DistanceRandom(map, 300, player);
		pick.init();
		var seen = new HashSet<int>();
		for (int i = 0; i < 60; i++) seen.Add(pick.getFoundWayIndex());
		Assert.Equal(new HashSet<int> { 3, 4, 8, 9 }, seen);

		// With waypoint 3 reserved, only 8 and 9 come back, so 4 is dropped as well.
		int state = pick.flushUsedState(map.getWayPoint(3));
		for (int i = 0; i < 30; i++) Assert.Contains(pick.getFoundWayIndex(), new[] { 8, 9 });
		pick.removeUsedState(state);
		seen.Clear();
		for (int i = 0; i < 60; i++) seen.Add(pick.getFoundWayIndex());
		Assert.Contains(3, seen);

		// Nothing far enough even after the far limit widens for good: the first waypoint.
		player.position = Vector3.zero;
		var none = new DistanceRandom(map, 400, player);
		none.init();
		// From the origin no waypoint is far enough, so the pick falls back to waypoint 1.
		Assert.Equal(1, none.getFoundWayIndex());
		Assert.Equal(10000, GlobalDefine.MaxFarFlushDistance);
	}
}
