// Stand-in for the ad SDK: there is no ad network here, each call prints which ad it would show.
using UnityEngine;

public class SDK_Manager
{
    public static SDK_Manager instance = new SDK_Manager();

    public void ShowBanner() => Host.print("ad: banner");
    public void CloseBanner() => Host.print("ad: banner closed");
    public void ShowNative() => Host.print("ad: native");
    public void ShowNativeHall() => Host.print("ad: native hall");
    public void ShowVideoStatic() => Host.print("ad: video");
    public void ShowInsert() => Host.print("ad: insert");
    public void OnPressBack() => Host.print("ad: back pressed");
}
