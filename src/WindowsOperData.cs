/*
 * Carries one window request: its prefab, layer, open and close parameters, state and a callback
 * receiving the Windows instance.
 */
using UnityEngine;
using System;

public class WindowsOperData
{
    public static int OPEN_STATE = 1;
    public static int DELAY_CLOSE_STATE = 2;
    public static int CLOSE_STATE = 3;
    public int state;
    public string prefab;
    public bool rightNowKill = false;
    public object closeParam;//关闭界面传递的参数
    public object openData;//打开界面的参数
    public object openParam;
    public GameObject layerType;//层级类型
    public Action<Windows> back;
}
