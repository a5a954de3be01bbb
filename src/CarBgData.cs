/*
 * Two small route holders. BgCarData records one from/to pair, a list of node numbers and a
 * randomIndex. BgCarRuleData collects several candidate routes for one start node. Both build
 * strings for logging, and neither checks the node values.
 */
using System.Collections.Generic;



// 线路情况
public class BgCarData
{
    public List<int> route;
    public int randomIndex;

    public BgCarData(int f, int t, int index)
    {
        From = f;
        To = t;
        randomIndex = index;
        route = new List<int>();
    }

    public int From { get; set; }
    public int To { get; set; }

    public void addRoute(int v)
    {
        route.Add(v);
    }

    public void setIndex(int index)
    {
        randomIndex = index;
    }

    public string printString()
    {
        // For From 2, To 5 and route 2, 3, 5 this yields "frome :2To: 5:::2->3->5->", with a
        // trailing arrow.
        string s = "frome :" + From + "To: " + To + ":::";
        for (int j = 0; j < route.Count; j++)
        {
            s = s + route[j] + "->";
        }
        return s;
    }
}

public class BgCarRuleData
{
    public List<List<int>> Ways;
    public BgCarRuleData(int f)
    {
        From = f;
        Ways = new List<List<int>>();
    }

    public int From { get; set; }

    public void addRoute(List<int> Route)
    {
        // Empty routes are dropped, so Ways never holds an empty list. The list is stored by
        // reference, not copied.
        if (Route.Count > 0)
        {
            Ways.Add(Route);
        }
    }

    public void print()
    {
        // The format is "From:count:" followed by each way's nodes separated by spaces, each way
        // ending with "!".
        string s = From + ":" + Ways.Count + ":";
        for (int i = 0; i < Ways.Count; i++)
        {
            for (int j = 0; j < Ways[i].Count; j++)
            {
                s = s + Ways[i][j] + " ";
            }
            s += "!";
        }
        UnityEngine.Debug.Log(s);
    }

    /// <summary>
    /// i must be a valid index into Ways, or the indexer throws.
    /// </summary>
    public string getPrintStr(int i)
    {
        string s = string.Empty;
        for (int j = 0; j < Ways[i].Count; j++)
        {
            s = s + Ways[i][j] + " ";
        }
        return s;
    }
}
