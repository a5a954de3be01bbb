/*
 * Holds game-wide constants (physics layer indices, car counts, volumes, camera poses, distance
 * limits) and small helpers built on them: layer tests, layer bit masks, an MD5 file hash, and a
 * speed scale that is adjusted once for small phones through MobileLayer. Every value is a public
 * static field, so any code can read or change it at run time.
 */
using UnityEngine;
using System;

public class GlobalDefine
{
	public static int WEAPONMAXUPGRADETIME = 8;

	
	/// <summary>
	/// These are Unity layer indices. The mask helpers below shift 1 by them, so changing a number
	/// here changes every mask built from it.
	/// </summary>
	public static int SKY = 17;
	public static int GROUNDLAYER = 10;
	public static int GROUNDLAYER100 = 19;
	public static int GROUNDLAYER200 = 20;
	public static int GROUNDLAYER500 = 21;
	public static int BGCARLAYER = 22;

	public static int DRECTIONBOURD = 23;
	
	public static int CARLAYER = 11;
	public static int PLAYERLAYER = 12;
	public static int FLAGLAYER = 18;
	

    public static float AUTO_SHOT_CENTER = 40.0f;
    
	public static int POLICECARNUM = 5;
	public static int SPORTCARNUM = 4;
	public static int OFFROADCARNUM = 3;
	
	public static int RoadWidth = 20;
	
	public static int CarFixMaxTimes = 7;
	
	public static int ScoreWP = 100;
	
	
	public static float soundVolume = 0.5f;
	public static float musicVolume = 0.3f;
	public static float doubleGunVolume = 0.3f;
	public static float gunVolume = 0.18f;
	public static float BoomVolume = 1.0f;
	
	public static float SpeedScale = 1.3f;
	
	public static float[] ChangjingBrightNessScale = new float[]{1.0f, 0.8f, 2.0f, 1.2f};
	
	public static float ProcessShowScale = 0.4f;
	public static int MaxFlushCnt = 3;
	public static int MaxShowEscapeAIcarNum = 5;
	public static int MaxFlushDistance = 300;
	public static int MaxFarFlushDistance = 500;
	public static int MaxFlushCarDistance = 200;
	
	public static string RacingRankFileHeadName = "RacingRankData";
	public static string RacingRoundFileHeadName = "RacingRoundData";
	
	public static int MaxCarPartUpgradeLevel = 6;
	
	public static Vector3 MainScreenCameraFarPosition = new Vector3(2.87f, 1.55f, 16.5f);
	public static Vector3 MainScreenCameraFarRotation = new Vector3(7.9f, 196, 0);
	
	public static Vector3 CameraFarPosition = new Vector3(2.1f, 1.5f, 17.7f);
	public static Vector3 CameraFarRotation = new Vector3(7.96f, 196.06f, 0f);
	public static Vector3 CameraNearPosition = new Vector3(1.4f, 1.483f, 15.5f);
	public static Vector3 CameraNearRotation = new Vector3(7.924f, 196.06f, 0f);
	public static Vector3 CameraGunPosition = new Vector3(-7.88f, 0.350f, 9.097f);
	public static Vector3 CameraGunRotation = new Vector3(25.34f, 268.66f, -0.55f);
	
	
	public static bool isCarLayer(int layer)
    {
        return layer == CARLAYER || layer == BGCARLAYER;
    }

    public static bool isAllGroundLayer(int layer)
    {
       if(layer == GROUNDLAYER100 || GROUNDLAYER200 == layer || GROUNDLAYER500 == layer || GROUNDLAYER == layer)
       {
           return true;
       }
       return false;
    }
	
	public static int getAllGroundLayer()
	{
		// Each set bit selects one layer for a physics query. With the values above this is 1<<10
		// | 1<<19 | 1<<20 | 1<<21 = 3671040.
		return (1 << GROUNDLAYER) | (1 << GROUNDLAYER100) | (1 << GROUNDLAYER200) | (1 << GROUNDLAYER500);
	}
	
	public static int getAllCarLayer()
	{
		// With the values above this is 2048 | 4194304 = 4196352. These are the same two layers
		// that isCarLayer accepts.
		return (1 << CARLAYER) | (1 << BGCARLAYER);
	}
	
	public static int getAllBigGroundLayer()
	{
	    // This mask holds only the base ground layer and the 500 layer: 1024 | 2097152 = 2098176.
	    return (1 << GROUNDLAYER) | (1 << GROUNDLAYER500);
	}
	
	/// <summary>
	/// Returns the 16-byte digest as 32 lower-case hex characters, two per byte from "x2". Any
	/// failure, such as a missing file, is rethrown as a plain Exception carrying only the original
	/// message.
	/// </summary>
	public static string GetMD5HashFromFile(string fileName)
    {
       try
       {
          using System.IO.FileStream file = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
          System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
          byte[] retVal = md5.ComputeHash(file);
          file.Close();
          
          System.Text.StringBuilder sb = new System.Text.StringBuilder();
          for (int i = 0; i < retVal.Length; i++)
          {
             sb.Append(retVal[i].ToString("x2"));
          }
          return sb.ToString();
       }
       catch(Exception ex)
       {
          throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
       }
    }
    
    /// <summary>
    /// Makes sure the small-phone factor is multiplied into SpeedScale only once; repeated calls
    /// would otherwise compound it.
    /// </summary>
    private static bool isInitedSpeedScale = false;
    
    public static float getSpeedScale()
    {
        // The factor is read from MobileLayer's current tier. If MobileLayer.init has not run yet,
        // that tier is still BEST_MOBILE, the factor is 1.0, and the flag stays set anyway.
        // Example: on a small phone, 1.3 * 1.5 = 1.95.
        if(isInitedSpeedScale == false)
        {
            isInitedSpeedScale = true;
            
            SpeedScale *= getSmallPhoneSpeedDownScale();
        }
        return SpeedScale;
    }
    
    private static float smallPhoneSpeedDownScale = 1.5f;
    
    public static float getSmallPhoneSpeedDownScale()
    {
        if(MobileLayer.isSamllPhone())
        {
            return smallPhoneSpeedDownScale;
        }
        return 1.0f;
    }
    
}
