/*
 * Registers Remote Config defaults and then starts a fetch and activation, so later GetValue calls
 * return either these defaults or fetched server values. Both steps start from Awake, but Awake
 * does not wait for the fetch, so code reading Remote Config right after may not yet see the
 * fetched values.
 */
using Firebase.RemoteConfig;
using UnityEngine;

public class FirebaseManager : MonoBehaviour
{
    void Awake()
    {
        SetDefaults();
        FetchDataAsync();
    }

    private static void SetDefaults()
    {
        // Every value is a string, and GameManager treats end_game_shown and score_active as on
        // when they read true or on, ignoring case. The speed default matches the fallback in
        // GameManager.ParseSpeeds, where its first entry sets how many levels form a cycle.
        var dict = new System.Collections.Generic.Dictionary<string, object>
        {
            { "active_levels", "700,701,702,200,705,703,704,211,706,708,707,221,709,712,710,202,715,716,717,212,711,718,719,222,720,713,721,203,722,723,714,213,726,727,729,223,724,725,728,204,730,731,732,214,733,734,735,224,737,736,738,205,739,740,741,215,742,743,744,225,759,745,746,206,747,748,757,216,749,750,751,226,752,760,753,207,754,755,756,217,758,761,762,227,764,765,766,208,768,769,767,218,770,772,774,228,775,776,777,209,778,779,781,219,804,795,798,229,782,799,800,210,803,805,784,220,806,807,808,809,789,812,815,780,783,785,786,790,791,801,787,802,810,811,813,788,814,792,794,797,793,796" },
            { "speed", "100,150,160,170,180" },
            { "initial_noad", "0" },
            { "app_version", "1.1.4" },
            { "modify_version", "1.1.0" },
            { "chosen_theme_set", "01" },
            { "interstitial_cooldown", "30" },
            { "ad_interval_change", "0" },
            { "touch_sensitivity", "100" },
            { "end_game_shown", "false" },
            { "no_thanks_delay", "2" },
            { "score_active","true" },
            { "theme_00", "#FFFFFF,#E6D20C,#232323,#522288" },
            { "theme_01", "#FFFFFF,#FFCE00,#92F0FF,#527FFF" },
            { "theme_02", "#FFFFFF,#EFE922,#380589,#DA0037" },
            { "theme_03", "#FFFFFF,#15D328,#FF00E1,#232323" },
            { "theme_04", "#FFFFFF,#FF65DF,#BBE333,#35393C" },
            { "theme_05", "#FFFFFF,#2618F2,#F49000,#FFD833" },
            { "theme_06", "#FFFFFF,#EFE922,#1F47CC,#150366" },
            { "theme_07", "#FFFFFF,#D80055,#4F0058,#EACFED" },
            { "theme_08", "#FFFFFF,#5920F6,#DC335E,#232323" },
            { "theme_09", "#FFFFFF,#D52300,#522288,#232323" },
            { "theme_10", "#FFFFFF,#EEE10C,#BB1CAB,#313131" },
            { "theme_11", "#FFFFFF,#F3342C,#FA6921,#232323" },
            { "theme_12", "#FFFFFF,#E6D20C,#232323,#522288" },
            { "theme_13", "#FFFFFF,#FF7300,#1F47CC,#3DB0FF" },
            { "theme_14", "#FFFFFF,#E50607,#2A2D34,#FFE533" },
            { "theme_15", "#FFFFFF,#C70027,#9DD9D2,#FEEECD" },
            { "theme_16", "#FFFFFF,#E51500,#3ED2FF,#232323" },
            { "theme_17", "#FFFFFF,#F9D500,#1C1C1C,#ED4B0C" },
            { "theme_18", "#FFFFFF,#232323,#FFE533,#E50607" },
            { "theme_set_01", "01,02,03,04,05,06,07,08,09,10,11,12,13,14,15,16,17,18" },
        };

        FirebaseRemoteConfig.SetDefaults(dict);
    }

    private static async void FetchDataAsync()
    {
        // A zero cache expiration asks for fresh values on every launch instead of reusing an
        // earlier fetch.
        await FirebaseRemoteConfig.FetchAsync(System.TimeSpan.Zero);
        // Fetched values stay invisible to GetValue until they are activated here.
        FirebaseRemoteConfig.ActivateFetched();
    }
}
