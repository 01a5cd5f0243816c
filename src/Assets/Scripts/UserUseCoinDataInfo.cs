/*
 * Tracks coins spent during a check period and derives a shop state from two countdown windows:
 * GOOD while the good window is running, else NORMAL while the normal window is running, else BAD.
 * SetUseCoinResult adds spending and restarts windows at once. CheckShopUseCoinCycle_Day closes
 * the period after 24 hours, shrinking the windows that were not restarted by the elapsed time.
 * State is kept per account in an encrypted, versioned file read in Awake.
 */
using System.IO;
using UnityEngine;

public class UserUseCoinDataInfo : MonoBehaviour
{
    /// <summary>
    /// Start of the current period, kept as DateTime.ToBinary of a UTC time.
    /// </summary>
    private long checkDateTime;
    private int useCoin;
    private SHOP_STATE shopState;
    
    //er3.1
    private long dateTimeTickGood;
    private long dateTimeTickNormal;
    
    private int encryptSeed = 1024768;
    
    public static UserUseCoinDataInfo shared = null;
    
    public long _CheckDateTime_
    {
        get { return checkDateTime; }
        set { checkDateTime = value; }
    }

    public int _UseCoin_
    {
        get { return useCoin; }
        set { useCoin = value; }
    }

    public SHOP_STATE _ShopState_
    {
        get { return shopState; }
        set { shopState = value; }
    }
    
    /// <summary>
    /// Used when no file exists: starts a period now with a full normal window, giving NORMAL, and
    /// saves.
    /// </summary>
    private void SetInitShopUseCoin()
    {
        shopState = SHOP_STATE.NORMAL;
        useCoin = 0;
        checkDateTime = System.DateTime.UtcNow.ToBinary();
        
        //er3.1
        dateTimeTickNormal = 6048000000000;     //7day

        SaveToLocal();
    }



    /// <summary>
    /// At 10,000,000 ticks per second, one hour is 36000000000 ticks, the divisor used below.
    /// </summary>
    private long GetElapseTimeTick()
    {
        return System.DateTime.UtcNow.Ticks - System.DateTime.FromBinary(checkDateTime).Ticks;
    }


    // er2.2
    public void CheckShopUseCoinCycle_Day()
    {
        if (File.Exists(BF2FilePath.GetUserUseCoinDataInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
            long diffTime = GetElapseTimeTick();

            Debug.Log("HOUR:" + (diffTime / 36000000000));
            Debug.Log("MINUTE:" + (diffTime / 600000000));
            Debug.Log("SECOND:" + (diffTime / 10000000));

            // Integer hours, so 23 hours 59 minutes gives 23 and the cycle waits.
            diffTime /= 36000000000;
            if (diffTime >= 24)
            {
                UseCoinUpdateCycle();
            }
        }
        else
        {
            SetInitShopUseCoin();
        }
    }
    
    //er3.1
    void RefreshUseCoinState()
    {
        if(dateTimeTickGood > 0)
            shopState = SHOP_STATE.GOOD;
        else if(dateTimeTickNormal > 0)
            shopState = SHOP_STATE.NORMAL;
        else
            shopState = SHOP_STATE.BAD;
    }
    
    /// <summary>
    /// Shrinks the window by the elapsed ticks, clamped at 0; an expired window stays at 0.
    /// </summary>
    void CalculateDateTimeTickGood(long timeTick)
    {
        if(dateTimeTickGood > 0)
        {
            dateTimeTickGood -= timeTick;
            if(dateTimeTickGood < 0)
                dateTimeTickGood = 0;
        }
    }
    
    void CalculateDateTimeTickNormal(long timeTick)
    {
        if(dateTimeTickNormal > 0)
        {
            dateTimeTickNormal -= timeTick;
            if(dateTimeTickNormal < 0)
                dateTimeTickNormal = 0;
        }
    }

    //er2.2
    void UseCoinUpdateCycle()
    {
        long elapse_dateTimeTick = GetElapseTimeTick();
        
        if (useCoin >= 5000)     //Is Good
        {
            dateTimeTickGood = 6048000000000;       //7day
            CalculateDateTimeTickNormal(elapse_dateTimeTick);
        }
        else if(useCoin > 0)     //Is Normal
        {
            dateTimeTickNormal = 6048000000000;     //7day            
            CalculateDateTimeTickGood(elapse_dateTimeTick);
        }
        else                                    //Is Bad
        {
            CalculateDateTimeTickGood(elapse_dateTimeTick);
            CalculateDateTimeTickNormal(elapse_dateTimeTick);
        }
        
        useCoin = 0;
        checkDateTime = System.DateTime.UtcNow.ToBinary();
        
        //er3.1
        RefreshUseCoinState();
            
        SaveToLocal();
    }

    //er2.2
    public void SetUseCoinResult(int useCoinNow)
    {
        useCoin += useCoinNow;
        
        //er3.1
        if (useCoin >= 5000)     //Is Good
        {
            dateTimeTickGood = 6048000000000;       //7day
        }
        else if(useCoin > 0)     //Is Normal
        {
            dateTimeTickNormal = 6048000000000;     //7day            
        }
        
        RefreshUseCoinState();
    }
    
    void Awake()
    {
        shared = this;
        
        LoadFromLocal();
    }

    void OnDestroy()
    {
        shared = null;
    }

    /// <summary>
    /// Writes version 3; the modified-time block and account ID block come before the data, in the
    /// order Load reads them.
    /// </summary>
    public bool Save(BinaryWriter binaryWriter)
    {
        int version = 3;
        binaryWriter.Write(version);

        BF2FilePath.SaveModifiedTime(binaryWriter);

        AccountInfo.shared.SaveEncryptID_PreventDataVerify(encryptSeed, binaryWriter);

        binaryWriter.Write(checkDateTime);
        binaryWriter.Write(useCoin);
        binaryWriter.Write((int)shopState);

        //er3.1
        binaryWriter.Write(dateTimeTickGood);
        binaryWriter.Write(dateTimeTickNormal);

        return true;
    }

    /// <summary>
    /// Version 1 files have no modified-time block, and files older than version 3 lack the
    /// windows, which then keep their current values.
    /// </summary>
    public bool Load(SEBinaryReader binaryReader)
    {
        int version = binaryReader.ReadInt32();

        if (version >= 2)
        {
            if (!BF2FilePath.LoadModifiedTime(binaryReader))
            {
                return false;
            }
        }

        if(!AccountInfo.shared.LoadEncryptID_PreventDataVerify(encryptSeed, binaryReader))
			return false;

        checkDateTime = binaryReader.ReadInt64();
        useCoin = binaryReader.ReadInt32();
        shopState = (SHOP_STATE)binaryReader.ReadInt32();
        
        //er3.1
        if(version >= 3)
        {
            dateTimeTickGood = binaryReader.ReadInt64();
            dateTimeTickNormal = binaryReader.ReadInt64();
        }

        return true;
    }

    /// <summary>
    /// Does nothing while the account type is NONE.
    /// </summary>
    public void SaveToLocal()
    {
    	if(AccountInfo.shared.AccountType == enACCOUNT_TYPE.NONE)
    		return;
    	
        if(Cryptography.EncryptAndWrite(Save, BF2FilePath.GetUserUseCoinDataInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
            Debug.Log("UserUseCoinDataInfo Write Scuccess");
        }
        else
        {
            Debug.LogError("UserUseCoinDataInfo Write Failed!");
        }
    }

    /// <summary>
    /// Returns false when the file is missing, cannot be decrypted, or Load rejects it.
    /// </summary>
    public bool LoadFromLocal()
    {
    	bool ret = false;
    	
        if(File.Exists(BF2FilePath.GetUserUseCoinDataInfoPath(AccountInfo.shared.GetAccountFileID())))
        {
        	SEBinaryReader binaryReader;
        	
            if(Cryptography.DecryptFile(out binaryReader, BF2FilePath.GetUserUseCoinDataInfoPath(AccountInfo.shared.GetAccountFileID())))
            {
                if(Load(binaryReader))
                {
                	Debug.Log("UserUseCoinDataInfoPath LoadFromLocal Success");
                	ret = true;
                }
                
                binaryReader.Close();
            }
            else
            {
                Debug.LogError("UserUseCoinDataInfoPath LoadFromLocal Failed!");
            }
        }
        else
        {
            Debug.Log("There is not UserUseCoinDataInfoPath");
        }
        
        return ret;
    }
}
