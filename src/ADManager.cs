/*
 * Forwards ad requests to the SDK_Manager singleton, one public method per ad kind. When
 * IsAutoManageBanner is set, the banner is shown in Start and closed in OnDestroy, which ties the
 * banner to this object's lifetime.
 */
using UnityEngine;
using UnityEngine.UI;

public class ADManager : MonoBehaviour
{

    /// <summary>
    /// 是否自动管理Banner的显示或者隐藏
    /// </summary>
    [Header("是否自动管理Banner")]
    public bool IsAutoManageBanner;

    private void Start()
    {
        // This check is paired with the same check in OnDestroy, so only an object that opened the
        // banner closes it when destroyed.
        if (IsAutoManageBanner)
        {
            SDK_Manager.instance.ShowBanner();
        }
    }

    private void OnDestroy()
    {
        if (IsAutoManageBanner)
        {
            SDK_Manager.instance.CloseBanner();
        }
    }

    /// <summary>
    /// banner
    /// </summary>
    public void ShowBanner()
    {
        SDK_Manager.instance.ShowBanner();
    }

    public void CloseBanner()
    {
        SDK_Manager.instance.CloseBanner();
    }

    /// <summary>
    /// 原生
    /// </summary>
    public void ShowNative()
    {
        SDK_Manager.instance.ShowNative();
    }

    /// <summary>
    /// 插屏
    /// </summary>
    public void ShowNativeHall()
    {
        SDK_Manager.instance.ShowNativeHall();
    }

    /// <summary>
    /// 静态视频
    /// </summary>
    public void ShowVideoStatic()
    {
        SDK_Manager.instance.ShowVideoStatic();
    }

    /// <summary>
    /// 插屏
    /// </summary>
    public void ShowInsert()
    {
        SDK_Manager.instance.ShowInsert();
    }

    public void OnPressBack()
    {
        SDK_Manager.instance.OnPressBack();
    }
}
