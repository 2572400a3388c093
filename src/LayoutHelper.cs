/*
 * Classifies the screen once by its short-to-long side ratio and caches the boolean in static
 * fields.
 */
using UnityEngine;

public static class LayoutHelper 
{
    /// <summary>
    /// Set before measuring, so later calls return the cached value even if the screen size
    /// changes.
    /// </summary>
    private static bool SET_LAYOUT = false;
    private static bool IS_IPHONE_X = false;
    public static readonly float IPHONEX_SCALE = 0.83f;

    public static bool IsIphoneX()
    {
        if(SET_LAYOUT == true)
        {
            return IS_IPHONE_X;
        }
        
        SET_LAYOUT = true;
        float ratio = 0;
        // Shorter side over longer keeps the ratio at most 1 in either orientation; 1125x2436
        // gives about 0.462, inside the band below.
        if(Screen.height > Screen.width)
        {
            ratio = (float)Screen.width / Screen.height;
        }
        else
        {
            ratio = (float)Screen.height / Screen.width;
        }

        Debug.Log("RATIO: " + ratio);

        if(ratio > 0.46f && ratio < 0.47f)
        {
            IS_IPHONE_X = true;
        }
        else
        {
            IS_IPHONE_X = false;
        }

        Debug.Log("is it? " + IS_IPHONE_X);

        return IS_IPHONE_X;
    }
}
