/*
 * Converts custom chat markup into NGUI label markup or strips it, and measures how wide text
 * renders. Tokens like [#C1], [#CEND] and [#BR] become NGUI color tags and newlines in
 * ForMatColor, or are removed in FormatColorCode, while FormatNguiCode removes NGUI's own tags.
 * Keyword substitution and link callbacks need prior registration: TransString uses delegates from
 * RegisterTransKeyValues, and SendLinkKeyHandler calls Lua functions from RegisterLinkKeyHandler.
 * One shared instance holds these maps, two caches and a hidden label reused by every width
 * measurement.
 */
using System.Text.RegularExpressions;
using Random = UnityEngine.Random;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using SLua;

namespace GameFrameWork
{
    /// <summary>
    /// 富文本图文混排关键字替换
    /// </summary>
    public class RichLabelManager
    {
        public static readonly RichLabelManager intance = new RichLabelManager();

        /// <summary>
        /// Matches a color token with one to three digits, e.g. [#C12].
        /// </summary>
        public static Regex colorReg = new Regex("\\[#C[0-9]{1,3}\\]");
        public static Regex colorEndReg = new Regex("\\[#CEND\\]");
        public static Regex linkReg = new Regex("\\[#LINK\\((.+\\))\\](.*)\\[#LEND\\]");
        public static Regex linkStarReg = new Regex("\\[#LINK\\]");
        public static Regex linkEndReg = new Regex("\\[#LEND\\]");
        /// <summary>
        /// Matches a bracketed number with up to two spaces of padding on each side, e.g. [# 7 ].
        /// </summary>
        public static Regex emojReg = new Regex("\\[#\\s{0,2}[0-9]+\\s{0,2}\\]");
        public static Regex brReg = new Regex("\\[#BR\\]");
        public static Regex nReg = new Regex("\\n");
        /// <summary>
        /// Matches a full-width sharp sign with any surrounding whitespace; FormatColorCode turns
        /// it into '#' so '[＃C1]' reads as '[#C1]'.
        /// </summary>
        public static Regex sharpReg = new Regex("\\s*＃\\s*");
        /// <summary>
        /// Covers NGUI style and url tags, the [-] color pop and six-hex-digit color tags such as
        /// [FF8000].
        /// </summary>
        public static Regex nguiCodeReg = new Regex(@"\[c\]|\[b\]|\[i\]|\[u\]|\[s\]|\[sup\]|\[sub\]|\[url=.+?\]|\[-\]|\[/c\]|\[/b\]|\[/i\]|\[/u\]|\[/s\]|\[/sup\]|\[/sub\]|\[/u\]|\[/url\]|\[([0-9]|[A-F]|[a-f]){6}\]");

        /// <summary>
        /// Maps original text to its color-stripped form for FormatColorCode; being static, it is
        /// shared by every instance.
        /// </summary>
        private static Hashtable _cacheFormat = new Hashtable();


        /// <summary>
        /// Hidden measuring label created on the first GetTextWidth call and reused afterwards.
        /// </summary>
        public GameObject labelObj;

        private Dictionary<string, Func<string, object, string>> _valuesMap = new Dictionary<string, Func<string, object, string>>();

        /// <summary>
        /// Link key to Lua callback; the first registration for a key stays.
        /// </summary>
        private Dictionary<string, LuaFunction> _linkMap = new Dictionary<string, LuaFunction>();

        public RichLabelManager()
        {

        }


        private Dictionary<string, Hashtable> _cacheValueMap = new Dictionary<string, Hashtable>();
        public void AddStringToCache(string text, Hashtable map, int textWidth)
        {
            // Once more than 200 entries exist, new keys and updates to existing keys are both
            // dropped. The key joins text and width, so 'hi' at width 300 becomes 'hi_300' and
            // other widths are stored separately.
            if (_cacheValueMap.Count > 200) return;

            string key = text + "_" + textWidth;

            _cacheValueMap[key] = map;
        }
        /// <summary>
        /// Returns null on a miss; a hit gives back the same Hashtable object that was stored.
        /// </summary>
        public Hashtable GetStringMapFromCache(string text, int textWidth)
        {
            string key = text + "_" + textWidth;
            if (_cacheValueMap.ContainsKey(key))
            {

                return _cacheValueMap[key];
            }
            return null;
        }

        public void ClearAllCache()
        {
            _cacheValueMap.Clear();
            _cacheFormat.Clear();
        }

        /// <summary>
        /// 获取一段文本的需要的宽度 1.根据指定的字体大小，字体 2.会自动格式化字符串(去掉颜色和链接符号) 3.有换行可能会失去作用，暂时不处理
        /// </summary>
        /// <param name="value"></param>
        /// <param name="fontSize"></param>
        /// <param name="uiFont"></param>
        /// <returns></returns>
        public int GetTextWidth(string value, int fontSize, UIFont uiFont)
        {
            UILabel lbl;
            // A destroyed labelObj also compares equal to null in Unity and is rebuilt. It goes
            // under the pool layer when the UI layer exists, otherwise under the object named 'UI
            // Root', which must then exist.
            if (labelObj == null)
            {
                labelObj = new GameObject();
                labelObj.name = "RichLabelManager-GetTextWidth";
                if (LayerManager.instance.UI)
                {
                    labelObj.transform.parent = LayerManager.instance.LAYER_POOL.transform;
                }
                else
                {
                    GameObject UI_Root = GameObject.Find("UI Root");
                    labelObj.transform.parent = UI_Root.transform;
                }

                labelObj.layer = LayerMask.NameToLayer("NGUI");
                lbl = labelObj.AddComponent<UILabel>();
                lbl.bitmapFont = uiFont;
                // ResizeFreely makes the label's size follow its text, which is what width reports
                // below.
                lbl.overflowMethod = UILabel.Overflow.ResizeFreely;
                lbl.fontSize = fontSize;

                lbl.transform.localScale = new Vector3(1, 1, 1);

                labelObj.transform.localPosition = new Vector3(5000, 5000, 0);
            }
            lbl = labelObj.GetComponent<UILabel>();
            lbl.text = value;
            // Font and size are set on every call because the label is shared across callers.
            lbl.bitmapFont = uiFont;
            lbl.fontSize = fontSize;
            int width = lbl.width;
            return width;
        }

        // 字符串中: [#C1]

        #region 关键字替换相关

        // 注册关键字替换函数
        public void RegisterLinkKeyHandler(string key, LuaFunction luaFun)
        {
            // Duplicate keys are ignored silently, unlike RegisterTransKeyValues, which logs them.
            if (_linkMap.ContainsKey(key))
            {
                return;
            }

            _linkMap.Add(key, luaFun);
        }

        // 发送关键词消息
        public void SendLinkKeyHandler(string key, string dataObj, GameObject labelObj,object addInfo)
        {
            // Keys without a registered callback are ignored.
            if (!_linkMap.ContainsKey(key))
            {
                return;
            }

            LuaFunction luaFun = _linkMap[key];
            luaFun.call(key, dataObj, labelObj, addInfo);
           

        }

        public void RegisterTransKeyValues(string key, Func<string, object, string> func)
        {
            if (!_valuesMap.ContainsKey(key))
            {
                _valuesMap.Add(key, func);
            }
            else
            {
                LogManager.instance.LogNormal("RichLabelManager,添加聊天替换语法关键词重复了");
            }


        }

        public string TransString(string value, object info)
        {
            if(_valuesMap.Keys == null)
            {
                return value;
            }
            // Iterating a copy keeps the loop valid if a delegate registers new keys while it
            // runs.
            List<string> keys = new List<string>(_valuesMap.Keys);
            int keyNum = keys.Count;
            int hasCount = 0;
            for (var i = 0; i < keyNum; i++)
            {
                string key = keys[i];
                // Empty keys are skipped because IndexOf with an empty string returns 0, which
                // would keep the loop below spinning.
                if (key == null || key == string.Empty) continue;
                if (key == null) continue;
                hasCount = 0;
                // Replace swaps every occurrence at once, so the loop repeats only when the
                // replacement reintroduces the key, for at most 31 passes. E.g. key '{n}'
                // returning 'Bob' turns 'Hi {n}, {n}' into 'Hi Bob, Bob' in one pass.
                while (value.IndexOf(key) >= 0)
                {
                    hasCount++;
                    Func<string, object, string> func = _valuesMap[key];
                    // A null delegate leaves the literal 'undefind' in place of the key.
                    if (func == null)
                    {
                        value = value.Replace(key, "undefind");
                    }
                    else
                    {
                        value = value.Replace(key, func(key, info));
                    }
                    if (hasCount > 30)
                    {
                        // 防止死循环设置上限 最多替换 
                        break;
                    }
                }
            }


            return value;
        }


        #endregion

        // 格式颜色 将[#C1]转换成[3F9FFF]
        public void ForMatColor(GameObject labelObject)
        {
            // Needs both a UILabel and an ExtendLabel on the object; the result is written back to
            // label.text.
            UILabel label = labelObject.GetComponent<UILabel>();
            ExtendLabel extendLabel = labelObject.GetComponent<ExtendLabel>();
            string str = label.text;
            Color defaultColor = extendLabel.defaultColor;

            // Matches come from the text as first scanned, and Replace has already swapped every
            // copy, so later matches of a repeated token change nothing. E.g. '[#C1]hi[#CEND]'
            // with a white default becomes '[FFFFFF][X]hi[-][-]', where X is C1's table color.
            Match match = colorReg.Match(str);
            while (match.Success)
            {
                string emoj = match.Value;
                //关键词变色
                var colorStr = GetColorById(emoj);
                str = str.Replace(emoj, "[" + colorStr + "]");
                match = match.NextMatch();

            }
            for (Match end_match = colorEndReg.Match(str); end_match.Success; end_match = end_match.NextMatch())
            {
                //处理颜色结束
                str = str.Replace(end_match.Value, ("[-]"));
            }
            for (Match brMatch = brReg.Match(str); brMatch.Success; brMatch = brMatch.NextMatch())
            {
                //处理换行
                str = str.Replace(brMatch.Value, "\n");
            }

            //default color
            var defaultColorStr = intance.ColorToColorString(defaultColor);
            // Wrapping in the default color makes untagged text, and text after each [-] pop, fall
            // back to it.
            str = "[" + defaultColorStr + "]" + str + "[-]";



            label.text = str;
        }


        // 根据#xxx 获取表对应的颜色编码
        public string GetColorById(string id)
        {
            // E.g. '[#C1]' becomes the lookup key '#C1'.
            id = id.Replace("[", string.Empty);
            id = id.Replace("]", string.Empty);
            string colorStr = "#FFFFFF";
            var param = LuaManager.CreatLuaTable();
            param["colorType"] = id;
            // Finds the ChatColor row whose colorType equals the key through the Lua data manager.
            // A missing row or an empty color keeps white, which becomes FFFFFF once the '#' is
            // dropped.
            var lt = (LuaTable)GameGlobalData.instance.callLuaFun("BaseDataManager", "getSingleBaseDataByAttr", "ChatColor", param);
            if (lt != null && lt["color"] as string != string.Empty && lt["color"] != null)
            {
                colorStr = lt["color"].ToString();
            }
            colorStr = colorStr.Replace("#", string.Empty);
            return colorStr;
        }

        public string ColorToColorString(Color defaultColor)
        {
            string colorStr = string.Empty;
            // Each channel is scaled to 0-255, rounded, written as uppercase hex and padded to two
            // digits; alpha is ignored. E.g. (1, 0.5, 0) gives FF, 80 (127.5 rounds to 128) and
            // 00, so 'FF8000'.
            string red = Mathf.RoundToInt((defaultColor.r * 255f)).ToString("X");
            string green = Mathf.RoundToInt((defaultColor.g * 255f)).ToString("X");
            string blue = Mathf.RoundToInt((defaultColor.b * 255f)).ToString("X");
            if (red.Length == 1)
            {
                red = "0" + red;
            }
            if (green.Length == 1)
            {
                green = "0" + green;
            }
            if (blue.Length == 1)
            {
                blue = "0" + blue;
            }

            colorStr = red + green + blue;
            return colorStr;
        }

        public string FormatNguiCode(string value)
        {
            // E.g. '[b]Hi[/b] [FF0000]x[-]' becomes 'Hi x'.
            Match match = nguiCodeReg.Match(value);
            if (match.Success)
            {
                while (match.Success)
                {
                    string nguiCode = match.Value;
                    value = value.Replace(nguiCode, string.Empty);
                    match = match.NextMatch();
                }
            }
            return value;
        }

        /// <summary>
        ///  根据一段文本获取它的格式化编码  去掉所有的 #C1 #CEND等编码
        /// </summary>
        /// <param name="oriValue"></param>
        public string FormatColorCode(string oriValue)
        {


            if (_cacheFormat.ContainsKey(oriValue))
            {

                if (_cacheFormat[oriValue] != null && _cacheFormat[oriValue] != null)
                {
                    return _cacheFormat[oriValue] + "";
                };
            }



            string str = oriValue; // 原始的文本
            // Normalizing the full-width sharp first lets tokens typed with it, like '[＃C2]',
            // match colorReg.
            if (sharpReg.IsMatch(str))
            {
                str = sharpReg.Replace(str, "#");
            }
            Match match = colorReg.Match(str);
            int n = 0;
            while (match.Success)
            {
                // Each loop stops after 21 matches. Replace removes every copy of a token, so this
                // bounds distinct tokens rather than occurrences.
                if (n > 20)
                {
                    break;
                }
                string tmpStr = match.Value;

                str = str.Replace(tmpStr, string.Empty);
                match = match.NextMatch();
                n++;
            }
            n = 0;
            Match endMatch = colorEndReg.Match(str);
            while (endMatch.Success)
            {
                if (n > 20)
                {
                    break;
                }
                string tmpStr = endMatch.Value;
                str = str.Replace(tmpStr, string.Empty);
                endMatch = endMatch.NextMatch();
                n++;
            }

            // The key is the untouched input, so the same raw text returns this result next time;
            // [#BR] and link tokens are kept. E.g. '[#C3]Gold[#CEND]' caches 'Gold'.
            _cacheFormat.Add(oriValue, str);
            return str;
        }
    }
}
