/*
 * Wraps PlayerPrefs in static getters and setters, one key per setting, so the other classes read
 * and write saved state through it. Each getter passes a default for an unset key, and those
 * defaults set first-launch behaviour: level 1, highEnd 1, levelCycle -1, rate status 1, last
 * rated level 0, sound off and vibration on.
 */
using UnityEngine;

public class SaveLoadManager : MonoBehaviour
{
    public static int getLevel()
    {
        return PlayerPrefs.GetInt("lvl", 1);
    }

    public static void increaseLevel()
    {
        PlayerPrefs.SetInt("lvl", getLevel() + 1);
    }

    public static bool hasNoAds()
    {
        return PlayerPrefs.GetInt("noAds", 0) == 1;
    }

    public static void setNoAds(int i)
    {
        PlayerPrefs.SetInt("noAds", i);
    }

    public static void setCustomLevel(int i)
    {
        PlayerPrefs.SetInt("customLevel", i);
    }

    public static int getCustomLevel()
    {
        return PlayerPrefs.GetInt("customLevel", 1);
    }

    public static void setAdminRights(int i)
    {
        PlayerPrefs.SetInt("admRights", i);
    }

    public static int getAdminRights()
    {
        // The default of 12 differs from 55, the value isAdmin requires, so a fresh install is not
        // admin.
        return PlayerPrefs.GetInt("admRights", 12);
    }

    public static void setHighEndDevice(int i)
    {
        PlayerPrefs.SetInt("highEnd", i);
    }

    public static int getHighEndDevice()
    {
        return PlayerPrefs.GetInt("highEnd", 1);
    }

    public static bool isAdmin()
    {
        return getAdminRights() == 55;
    }

    public static void setLevelCycle(int i)
    {
        PlayerPrefs.SetInt("levelCycle", i);
    }

    public static int getLevelCycle()
    {
        // QualityController runs its frame-rate check only while this is still -1.
        return PlayerPrefs.GetInt("levelCycle", -1);
    }

    public static void setHighScore(int i)
    {
        PlayerPrefs.SetInt("highscore", i);
    }

    public static int getHighScore()
    {
        return PlayerPrefs.GetInt("highscore", 0);
    }

    public static void setAllTimeBest(int i)
    {
        PlayerPrefs.SetInt("atb", i);
    }

    public static int getAllTimeBest()
    {
        return PlayerPrefs.GetInt("atb", 0);
    }

    public static void setLevelOrder(string order)
    {
        PlayerPrefs.SetString("order", order);
    }

    public static string getLevelOrder()
    {
        // The default is a comma-separated list of numbers, returned until setLevelOrder stores
        // another.
        return PlayerPrefs.GetString("order", "700,701,702,200,705,703,704,211,706,708,707,221,709,712,710,202,715,716,717,212,711,718,719,222,720,713,721,203,722,723,714,213,726,727,729,223,724,725,728,204,730,731,732,214,733,734,735,224,737,736,738,205,739,740,741,215,742,743,744,225,759,745,746,206,747,748,757,216,749,750,751,226,752,760,753,207,754,755,756,217,758,761,762,227,764,765,766,208,768,769,767,218,770,772,774,228,775,776,777,209,778,779,781,219,804,795,798,229,782,799,800,210,803,805,784,220,806,807,808,809,789,812,815,780,783,785,786,790,791,801,787,802,810,811,813,788,814,792,794,797,793,796");
    }

    public static void setRateStatus(int i)
    {
        PlayerPrefs.SetInt("rate", i);
    }

    public static int getRateStatus()
    {
        // SceneTransmission turns a stored 1 into 0 at each start. RateManager stores 1 when the
        // player rates or closes the popup, and 0 after a low rating.
        return PlayerPrefs.GetInt("rate", 1);
    }

    // Rate's method

    public static void setLastRate(int lastRate)
    {
        PlayerPrefs.SetInt("lastRateLevel", lastRate);
    }

    public static int getLastRate()
    {
        // 0 means no level has been recorded yet, which RateManager.isCooledDown treats as free to
        // ask.
        return PlayerPrefs.GetInt("lastRateLevel", 0);
    }


    public static void randomizeDataLevel()
    {
        // Random.Range with int arguments excludes the maximum, giving values from 0 to 99.
        PlayerPrefs.SetInt("dataLevel", Random.Range(0, 100));
    }

    public static bool isDataSource()
    {
        // True for 3, 23, 43, 63 and 83, which is five of the hundred possible values. An unset
        // key reads 0 and gives false.
        return PlayerPrefs.GetInt("dataLevel", 0) % 20 == 3;
    }

    public static void setVibrationStatus(bool b)
    {
        PlayerPrefs.SetInt("vibration", b ? 1 : 0);
    }

    public static bool vibrationActive()
    {
        return PlayerPrefs.GetInt("vibration", 1) == 1;
    }

    public static void setSoundStatus(bool b)
    {
        PlayerPrefs.SetInt("sound", b ? 1 : 0);
    }

    public static bool soundActive()
    {
        return PlayerPrefs.GetInt("sound", 0) == 1;
    }


}
