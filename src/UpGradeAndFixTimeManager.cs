/*
 * Runs timers for car part upgrades, car repairs and weapon upgrades as one queue of Node entries,
 * each holding an encoded id and a due time measured on Settings.onLineTime. Init loads saved
 * times from Settings, update calls flushData when onLineTime changes, and flushData applies each
 * entry that has come due. Finished and Paused write the remaining times back to Settings and pass
 * the shortest remaining time of each kind to Platform for notifications. getCarId, getCarPart and
 * getWeaponId decode the entry last placed in curNode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using zentalin.Util;

public class UpGradeAndFixTimeManager
{

    /// <summary>
    /// Id encoding: repairs use the car id unchanged (below Offset); part upgrades use id *
    /// CarPartCnt + carPart + Offset (Offset or more); weapon upgrades use id - Offset, which is
    /// negative for weapon ids below Offset.
    /// </summary>
    private const int Offset = 20;
    private const int CarPartCnt = (int)CarPartType.CarPartCnt;

    private static UpGradeAndFixTimeManager instance;

    PriorityQueue<Node> pq;

    /// <summary>
    /// Set by testTopValue, SaveData and Paused. The get*Id methods read it, so they must be called
    /// right after it is set.
    /// </summary>
    Node curNode;

    private int carLevelUpLeftTime, weaponLevelUpLeftTime, carFixLefTime;

    private UpGradeAndFixTimeManager()
    {
        pq = new PriorityQueue<Node>(new NodeComparer());
    }

    public static UpGradeAndFixTimeManager getInstance()
    {
        if (instance == null)
        {
            instance = new UpGradeAndFixTimeManager();
        }

        return instance;
    }

    public void Init()
    {
        // Saved times are what was left at quit (Finished) or at a pause (Paused). onLineTime
        // starts again from the off-line time at each launch, so they serve as due times and
        // off-line time counts.
        for (int i = 0, len = Settings.carGradeInfo.Length; i < len; i++)
        {
            for (int j = 0; j < CarPartCnt; j++)
            {
                if (Settings.carGradeInfo[i].getCarPartLeftTime(j) >= 0)
                {
                    addTime(true, i, j, Settings.carGradeInfo[i].getCarPartLeftTime(j), 0);
                }
            }
        }

        for (int i = 0, len = Settings.carFixLeftTime.Length; i < len; i++)
        {
            if (Settings.carFixLeftTime[i] >= 0)
            {
                addTime(false, i, 0, Settings.carFixLeftTime[i], 0);
            }
        }

        for (int i = 0, len = Settings.weaponUpgradeLeftTime.Length; i < len; i++)
        {
            if (Settings.weaponUpgradeLeftTime[i] >= 0)
            {
                addWeaponUpgradeTime(i, Settings.weaponUpgradeLeftTime[i], 0);
            }
        }
    }

    /// <summary>
    /// Applies every due timer first so that a finished one is not saved as time left. It then
    /// saves the rest and drops the instance, so the next getInstance builds a fresh, empty queue.
    /// </summary>
    public void Finished()
    {
        flushData();
        SaveData();
        instance = null;
    }

    /// <summary>
    /// The phone may close a paused game without a quit, so what is saved at a pause is the time
    /// left, as Finished saves it; the running timers then go on as they were for a resume.
    /// </summary>
    public void Paused()
    {
        // SaveData empties the queue, so the running entries are copied first and pushed back
        // afterwards. saveData(node.value) then puts each due time back into Settings in memory.
        List<Node> running = new List<Node>();
        for (int i = 0; i < pq.Count; i++)
        {
            running.Add(pq.getValue(i));
        }
        SaveData();
        Settings.SaveData();
        foreach (Node node in running)
        {
            pq.Push(node);
            curNode = node;
            saveData(node.value);
        }
    }

    private void SaveData()
    {
        // int.MaxValue marks "no timer of this kind" while the minimums are taken. Any still left
        // at the end become -1 before Platform is told.
        carLevelUpLeftTime = int.MaxValue;
        weaponLevelUpLeftTime = int.MaxValue;
        carFixLefTime = int.MaxValue;

        while (!pq.isEmpty())
        {
            curNode = pq.Pop();
            // Example: a due time of 500 with onLineTime 320 saves 180; a due time already passed
            // saves 0.
            saveData(getLeftTime());
        }

        if (carLevelUpLeftTime == int.MaxValue)
        {
            carLevelUpLeftTime = -1;
        }
        if (weaponLevelUpLeftTime == int.MaxValue)
        {
            weaponLevelUpLeftTime = -1;
        }
        if (carFixLefTime == int.MaxValue)
        {
            carFixLefTime = -1;
        }

        Platform.Instance.setNotificationGameOff(carLevelUpLeftTime, weaponLevelUpLeftTime, carFixLefTime);
    }

    private void saveData(int value)
    {
        int carPart = getCarPart();
        int carId = getCarId();

        // -2 comes from a negative id, which is a weapon timer. A car id with no part is a repair;
        // otherwise the entry is a part upgrade.
        if (carId == -2)
        {
            weaponLevelUpLeftTime = Mathf.Min(value, weaponLevelUpLeftTime);
            Settings.setWeaponUpgradeLeftTime(getWeaponId(), value);
        }
        else if (carId >= 0)
        {
            if (carPart < 0)
            {
                carFixLefTime = Mathf.Min(value, carFixLefTime);
                Settings.setCarFixLeftTime(carId, value);
            }
            else
            {
                carLevelUpLeftTime = Mathf.Min(value, carLevelUpLeftTime);
                Settings.setCarUpgradeLeftTime(carId, carPart, value);
            }
        }
    }

    private void addTime(int id, int value)
    {
        pq.Push(new Node(id, value));
    }

    private void addTime(int id, int value, int addValue)
    {
        addTime(id, value + addValue);
    }

    public void addTime(bool isUpgrade, int id, int carPart, int value, int addValue)
    {
        if (isUpgrade)
        {
            // Example: car 2, part 1 gives 2 * CarPartCnt + 21. getCarId recovers (x - 20) /
            // CarPartCnt = 2, and getCarPart takes the remainder, 1.
            addTime(id * CarPartCnt + carPart + Offset, value, addValue);
        }
        else
        {
            addTime(id, value, addValue);
        }

    }

    public void PopCarTime(bool isUpgrade, int id, int carPart)
    {
        if (isUpgrade)
        {
            popTimeFormPQ(id * CarPartCnt + carPart + Offset);
        }
        else
        {
            popTimeFormPQ(id);
        }
    }

    public void addWeaponUpgradeTime(int id, int value, int addValue)
    {
        addTime(id - Offset, value, addValue);
    }

    public void popWeaponUpgradeTime(int id)
    {
        popTimeFormPQ(id - Offset);
    }

    private void popTimeFormPQ(int id)
    {
        for (int i = 0; i < pq.Count; i++)
        {
            // Removes every entry with this id. Stepping i back rechecks the slot that the removal
            // refilled.
            if (pq.getValue(i).x == id)
            {
                pq.Pop(i);
                i--;
            }
        }
    }

    private bool testTopValue()
    {
        return testTopValue(Settings.onLineTime);
    }

    private bool testTopValue(int curTime)
    {
        if (!pq.isEmpty())
        {
            curNode = pq.Top();

            // Only the top entry is tested, so flushData depends on the queue keeping the earliest
            // due time on top. It pops that entry and returns true while it is due.
            if (curNode.value <= curTime)
            {
                pq.Pop();
                return true;
            }
        }
        return false;
    }

    public void flushData()
    {
        while (testTopValue())
        {
            int carPart = getCarPart();

            int carId = getCarId();
            if (carId >= 0)
            {
                if (carPart < 0)
                {
                    Settings.fullFixPower(carId);
                }
                else
                {
                    Settings.CarLevelDataLevelUp(carId, carPart);
                }

            }
            else if (carId == -2)
            {
                Settings.WeaponLevelDataLevelUp(getWeaponId());
            }
        }
    }

    private int preTime = -1;

    public void update()
    {
        // flushData runs at most once for each distinct onLineTime value.
        if (preTime != Settings.onLineTime)
        {
            preTime = Settings.onLineTime;
            flushData();
        }
    }

    public int getCarId()
    {
        if (curNode == null)
        {
            return -1;
        }
        if (curNode.x < 0)
        {
            return -2;
        }

        if (curNode.x < Offset)
        {
            return curNode.x;
        }

        return (curNode.x - Offset) / CarPartCnt;
    }

    public int getWeaponId()
    {
        if (curNode == null)
        {
            return -1;
        }
        // Positive ids belong to cars and give -2 here. Zero and negative ids decode by adding
        // Offset back.
        if (curNode.x > 0)
        {
            return -2;
        }

        return curNode.x + Offset;
    }

    public int getCarPart()
    {
        if (curNode == null)
        {
            return -1;
        }
        if (curNode.x < Offset)
        {
            return -1;
        }

        return (curNode.x - Offset) % CarPartCnt;
    }

    private int getLeftTime()
    {
        return Mathf.Max(0, curNode.value - Settings.onLineTime);
    }

    public class Node
    {
        public int x;
        public int value;

        public Node()
        {
            x = 0;
            value = 0;
        }

        public Node(int x, int value)
        {
            this.x = x;
            this.value = value;
        }
    }

    public class NodeComparer : IComparer<Node>
    {
        public int Compare(Node a, Node b)
        {
            if (a == null && b == null) return 0;
            if (a == null) return -1;
            if (b == null) return 1;

            if (a.value == b.value) return 0;

            // Reverses the order of the values: the smaller due time compares as greater, so
            // Compare(value 5, value 9) returns 1. A null node ranks below any other node.
            return a.value - b.value < 0 ? 1 : -1;
        }

    }


}
