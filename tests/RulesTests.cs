using System.Collections.Generic;
using UnityEngine;
using Xunit;
using zentalin.Util;

public class RulesTests
{
	class Smallest : IComparer<int?> { public int Compare(int? a, int? b) { return b.Value.CompareTo(a.Value); } }

	[Fact]
	public void PriorityQueueGivesSmallestFirstAndRemovesAnySlot()
	{
		var pq = new PriorityQueue<int?>(new Smallest());
		foreach (int v in new[] { 7, 3, 9, 1, 5, 8 }) pq.Push(v);
		Assert.Equal(1, pq.Top());
		int slot = -1;
		for (int i = 0; i < pq.Count; i++) if (pq.getValue(i) == 5) slot = i;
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
		Assert.Equal(7f, MyMathf.HuffDis(new Vector3(3, 9, -4)));
		Assert.Equal(36f, MyMathf.getCarSpeed(new Vector3(10, 0, 0)));
		Assert.Equal(1, MyMathf.pow(5, 0));
		var wp = new GameObject("wp").transform;
		Assert.Equal(20012f, MyMathf.CalcRankPoint(30, 28, new Vector3(12, 0, 5), wp), 3);
	}
}
