/*
 * Chooses a quality tier once at startup and keeps it on a singleton that survives scene loads.
 * The static setter and QualityLevel both go through Instance, so they depend on the singleton
 * existing.
 */
using UnityEngine;

namespace TalsaRa
{
	//どこにアタッチしてもいいです
	public class QualityManager : MonoBehaviourExtendSingleton<QualityManager> {
	    public Quality _executeLevel;
	
	    protected override void OnAwake()
	    {
	        DontDestroyOnLoad(gameObject);
	        SetQualityMaxDevice(QualityMaxDeviceType.IPHONE_5);
	    }
	
	    //さいだいの環境を指定
	    public static void SetQualityMaxDevice(QualityMaxDeviceType type)
	    {
	        Instance._executeLevel = GetQualityLevel(type);
	    }
	
	    //自分の端末の設定クオリティ
	    public static Quality QualityLevel
	    {
	        get{ return Instance._executeLevel; }
	    }
	
	    public static Quality GetQualityLevel(QualityMaxDeviceType type)
	    {
	        if(type == QualityMaxDeviceType.IPHONE_5)
	        {
	            return GetQualityLeveliPhone5();
	        }
	        // Any device type other than IPHONE_5 gets HIGH.
	        return Quality.HIGH;
	    }
	
	    //iphone5でもAPIのVerが低いと動作がきついことがある
	    // 5s 96 928x640x4.0 Graphics AppleA7IOGPU.1 OpenGLES3.API-19
	    // 5  4  640×1136    Graphics PowerVR SGX 543.API-10 
	    private static Quality GetQualityLeveliPhone5()
	    {
	        string str = UnityEngine.SystemInfo.operatingSystem;
	        int index = str.IndexOf("API-");
	        // With no "API-" marker in the OS string, the level stays HIGH.
	        if(index < 0)
	        {
	            return Quality.HIGH;
	        }
	        int ver = 0;
	        int i = index + 4;
	        // Reads at most two digits after "API-", so "API-19" gives 19 and "API-123" gives 12.
	        for(; i < str.Length && i < index + 6 && char.IsDigit(str[i]); i++)
	        {
	            ver = ver * 10 + (str[i] - '0');
	        }
	        // If no digit follows the marker, the level is HIGH.
	        if(i == index + 4)
	        {
	            return Quality.HIGH;
	        }
	        
	        // Below 11 is LOW, 11 to 17 is MEDIUM and 18 or more is HIGH, so "API-10" gives LOW.
	        if(ver < 11)
	        {
	            return Quality.LOW;
	        }
	        else if(ver < 18)
	        {
	            return Quality.MEDIUM;
	        }
	        return Quality.HIGH;
	    }
	}
}
