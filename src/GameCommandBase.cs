/*
 * Wraps each command of a module so that sending and receiving pass through shared steps before
 * the module's own handlers run. RegisterHandler stores per-command send and receive handlers and
 * optional log texts in four tables keyed by cmd, then registers the inherited default handlers
 * with AppFrame. On send, a wait panel keyed by module and cmd is opened through Lua. On receive,
 * the same key closes it, a negative "result" in the server data is logged, and the stored handler
 * is called. Wait keys and the log-text list are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameFrameWork;
using GameFrameWork.MelneVel;
using SLua;
using UnityEngine;
public class GameCommandBase : CommandBase
{
    private Hashtable _sendDic;
    private Hashtable _receiveDic;
    private Hashtable _sendTxtDic;
    private Hashtable _receiveTxtDic;

    public const string SEND_TF = "【发送】";
    public const string RECEIVE_TF = "【接收】";

    /// <summary>
    /// Holds log texts from every instance, and each text may be registered only once across all
    /// modules until Destroy clears the list.
    /// </summary>
    private static List<string> _allTxtList = new List<string>();

    /// <summary>
    /// Set from each received instruction just before its receive handler runs, so that handler can
    /// read whether the message was a back-type one.
    /// </summary>
    protected bool isBackType = false;

    /// <summary>
    /// Holds keys of wait panels opened and not yet closed; only the key set matters, since every
    /// stored value is true.
    /// </summary>
    private static Dictionary<string, bool> _waitKeyMap = new Dictionary<string, bool>();
    public GameCommandBase( int moduldId )
        : base(moduldId)
    {
        _sendDic = new Hashtable();
        _receiveDic = new Hashtable();
        _sendTxtDic = new Hashtable();
        _receiveTxtDic = new Hashtable();
    }

    public static void Destroy()
    {
        _allTxtList . Clear();
    }

    public static void ClearWait()
    {
        GameGlobalData.instance.callLuaFun("WaitingPanelManager", "CloseAll");
        _waitKeyMap.Clear();
    }

    private static void AddWaitPanel(string waitKey, bool isShowLoading, Instruction instruction)
    {
        GameGlobalData.instance.callLuaFun("WaitingPanelManager", "Open", true, waitKey, string.Empty, isShowLoading, instruction);
        _waitKeyMap[waitKey] = true;
    }

    private static void RemoveWaitPanel(string waitKey, bool isShowLoading, Instruction instruction)
    {
        GameGlobalData.instance.callLuaFun("WaitingPanelManager", "Close", waitKey, isShowLoading, instruction);
        if (_waitKeyMap.ContainsKey(waitKey))
        {
            _waitKeyMap.Remove(waitKey);
        }
    }

    /// <summary>
    /// Hashtable.Add throws on a cmd already registered on this instance, so each cmd can be
    /// registered once; a null or empty logTxt skips both the texts and the duplicate check. For
    /// example, module 3, cmd 12 and text "x" give the send text SEND_TF + "【3_12】x".
    /// </summary>
    override protected void RegisterHandler(int cmd, AppFrame.SendHandler receiveHandler, string logTxt = null, AppFrame.SendHandler sendHandler = null)
	{
        _sendDic.Add(cmd, sendHandler);
        _receiveDic.Add(cmd, receiveHandler);
        if (logTxt != null && logTxt != string.Empty)
        {
            if(_allTxtList.IndexOf(logTxt) >= 0)
            {
                throw new Exception("重复的接口日志！！！： =>" + logTxt);
            }
            _allTxtList.Add(logTxt);
            _sendTxtDic.Add(cmd, SEND_TF + "【" + _moduleId + "_" + cmd + "】" + logTxt);
            _receiveTxtDic.Add(cmd, RECEIVE_TF + "【" + _moduleId + "_" + cmd + "】" + logTxt);
        }
		//	注册命令        
        AppFrame.instance.RegisterSender(_moduleId, cmd, _defaultSendHandler);
        AppFrame.instance.RegisterReceiver(_moduleId, cmd, _defaultReceiveHandler);
    }

    protected override void DefaultSendHandler(Instruction instruction)
    {
        if (LogManager.instance.OpenAllLog && _receiveTxtDic[instruction.cmd] != null && (_sendTxtDic[instruction.cmd] as string) != string.Empty)
        {
            LogManager.instance.LogNormal(_sendTxtDic[instruction.cmd] + "            " + DateTime.Now);
        }
        // The key built here, such as "CommandWait_3_12", must match the one built in
        // DefaultReceiveHandler so that the reply closes this panel.
        AddWaitPanel("CommandWait_" + instruction.moduleId + "_" + instruction.cmd, instruction.socketClientVO.isShowLoading, instruction);
        AppFrame.SendHandler sendHandler = (_sendDic[instruction.cmd] as AppFrame.SendHandler);
        if (sendHandler != null)
        {
            sendHandler(instruction);
        }
    }

    protected override void DefaultReceiveHandler(Instruction instruction)
    {
        // The panel is closed before any logging or handler code runs, so a throwing receive
        // handler still leaves it closed.
        RemoveWaitPanel("CommandWait_" + instruction.moduleId + "_" + instruction.cmd, instruction.socketClientVO.isShowLoading, instruction);
        if (LogManager.instance.OpenAllLog)
        {
            object serverData = instruction.serverData;
            if (serverData != null)
            {
                // The code is read from a LuaTable, from a Hashtable, or by reflection from a
                // public property or field named "result". Anything that cannot be read leaves 0,
                // which is never logged as an error.
                int result = 0;
                string resultStr = string.Empty;
                if (serverData is LuaTable)
                {
                    try
                    {
                        // The value is turned into text first; empty text skips parsing, and
                        // non-numeric text makes int.Parse throw into the catch.
                        resultStr = ((LuaTable)serverData)["result"] + string.Empty;
                        if (!string.IsNullOrEmpty(resultStr))
                        {
                            result = int.Parse(resultStr);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log("asdasda" + e);
                    }
                }
                else if (serverData is Hashtable)
                {
                    if (((Hashtable)serverData).ContainsKey("result"))
                    {
                        resultStr = ((Hashtable)serverData)["result"] + string.Empty;
                        // A non-numeric value leaves it 0, as in the LuaTable branch.
                        int.TryParse(resultStr, out result);
                    }
                }
                else
                {
                    Type dataType = serverData.GetType();
                    System.Reflection.PropertyInfo propertyInfo = dataType.GetProperty("result");
                    System.Reflection.FieldInfo fieldInfo = dataType.GetField("result");
                    if (propertyInfo != null)
                    {
                        // A property is preferred over a field; a value that is no int in its text
                        // form leaves it 0.
                        int.TryParse(propertyInfo.GetValue(serverData, null) + string.Empty, out result);
                    }
                    else if (fieldInfo != null)
                    {
                        int.TryParse(fieldInfo.GetValue(serverData) + string.Empty, out result);
                    }
                }

                // Only negative codes are logged, so zero and positive results pass without a
                // message.
                if (result < 0 && LogManager.instance.OpenAllLog)
                {
                    LogManager.instance.LogNormal("moduld：" + instruction.moduleId + " cmd：" + instruction.cmd + " 返回错误代码： code=" + result);
                }
            }
        }
        if (LogManager.instance.OpenAllLog && _receiveTxtDic[instruction.cmd] != null && (_receiveTxtDic[instruction.cmd] as string) != string.Empty)
        {
            string backMsg = string.Empty;
            if(instruction.backType)
            {
                backMsg = "【后台消息】";
            }
            LogManager.instance.LogNormal(backMsg +" "+ _receiveTxtDic[instruction.cmd] + "            " + DateTime.Now + "             字节长度：" + instruction.byteLength);
        }
        isBackType = instruction.backType;
        AppFrame.SendHandler receiveHandler = (_receiveDic[instruction.cmd] as AppFrame.SendHandler);
        if (receiveHandler != null)
        {
            receiveHandler(instruction);
        }
    }
    
    /// <summary>
    /// The text is shown only for a negative result with flyTxt set, but true is returned only for
    /// exactly 0. For example, -5 shows text and returns false, 0 returns true, and 7 returns false
    /// with no text.
    /// </summary>
    public virtual bool FlyErrorCode(int result, bool flyTxt = true,int customMouduleId = 0)
    {
        if (result < 0 && flyTxt)
        {
            string flyString = ErrorCodeManager.instance.GetErrorCodeTxt(customMouduleId,_moduleId, result);
            GameGlobalData.instance.callLuaFun("FlyWordManager", "Show",flyString);
        }
        return result == 0;
    }
}
