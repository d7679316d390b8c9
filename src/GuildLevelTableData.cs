/*
 * Holds one guild level table row read by position. Level and required experience are kept as
 * ints, then seven bonus values are each stored as the integer from the list divided by 100.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildLevelTableData
{
    /// <summary>
    /// Starts at 1, but the constructor always overwrites it with the first list item.
    /// </summary>
    private int level = 1;
    private int needExp;
    private float pAtk;
    private float mAtk;
    private float userExp;
    private float gldEncouragement;
    private float blkCoin;
    private float atkSpdUp;
    private float coolTimeDown;

    public int Level { get { return level; }}
    public int NeedExp { get { return needExp; }}
    public float PAtk { get { return pAtk; } }
    public float MAtk { get { return mAtk; } }
    public float UserExp { get { return userExp; } }
    public float GldEncourangement { get { return gldEncouragement; } }
    public float BlkCoin { get { return blkCoin; } }
    public float AtkSpdUp { get { return atkSpdUp; } } 
    public float CoolTimeDown { get { return coolTimeDown; } }

	public GuildLevelTableData(List<object> _data)
	{
        int tmpCtn = 0;

        level = Convert.ToInt32(_data[tmpCtn++]);
        needExp = Convert.ToInt32(_data[tmpCtn++]);
        // Uses float division, so 150 becomes 1.5 and 5 becomes 0.05; the six values after this
        // use the same scale.
        pAtk = Convert.ToInt32(_data[tmpCtn++]) / 100f; 
        mAtk = Convert.ToInt32(_data[tmpCtn++]) / 100f; 
        userExp = Convert.ToInt32(_data[tmpCtn++]) / 100f; 
        gldEncouragement = Convert.ToInt32(_data[tmpCtn++]) / 100f; 
        blkCoin = Convert.ToInt32(_data[tmpCtn++]) / 100f; 
        atkSpdUp = Convert.ToInt32(_data[tmpCtn++]) / 100f;
        coolTimeDown = Convert.ToInt32(_data[tmpCtn++]) / 100f;
	}
}
