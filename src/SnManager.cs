/*
 * Hands out reusable integer serial numbers. GetSn takes the oldest free number from a queue,
 * DisposeSn puts one back, and when the queue is empty a new block of 100 numbers is added after
 * the ones issued so far.
 */
using System.Collections.Generic;

public class SnManager
{
    private const int MAX_SN_AMOUNT = 100;
    private int _snApplyNum = 0;
    private List<int> _snDepot;
    /// <summary>
    /// Mirrors the free queue so a number handed back twice is queued only once; only its keys are
    /// read. Example: the first refill has _snApplyNum 1 and adds 100..199, and the second adds
    /// 200..299.
    /// </summary>
    private Dictionary<int,int> _snDepotDic;

    public static readonly SnManager instance = new SnManager();

    public SnManager()
    {
        _snDepot = new List<int>();
        _snDepotDic = new Dictionary<int, int>();
        for (int i = 0;i<MAX_SN_AMOUNT;i++)
        {
            _snDepot.Add(i);
            _snDepotDic[i] = i;
        }
    }

    public int GetSn()
    {
        if (_snDepot.Count==0)
        {
            _snApplyNum++;
            _snDepot.AddRange(NeedMoreSn(_snApplyNum));
        }
        int id = _snDepot[0];
        _snDepot.RemoveAt(0);
        _snDepotDic.Remove(id);
        return id;
    }

    public void DisposeSn(int sn)
    {
        if (_snDepotDic.ContainsKey(sn))
        {
            return;
        }
        _snDepot.Add(sn);
        _snDepotDic[sn] = sn;
    }

    private List<int> NeedMoreSn(int snApplyNum)
    {
        List<int> list = new List<int>();
        int snFirstIndex = MAX_SN_AMOUNT * snApplyNum;
        for (int i = 0;i < MAX_SN_AMOUNT; i++)
        {
            int value = snFirstIndex + i;
            list.Add(value);
            _snDepotDic[value] = 1;
        }
        return list;
    }
}
