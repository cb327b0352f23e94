/*
 * Keeps a cache of ping results, PingVO, for the comma-separated addresses in ipAllString.
 * GetPingVO refreshes the cache when more than 300 seconds of Time.time have passed since
 * updateTime. It marks the old entries stale with isvalide -1, clears the list, pings each address
 * through StartGetIp and StartPing, then appends stale entries for addresses that got no new
 * result. Each StartPing result goes through DestroyPingList, which adds unknown addresses and
 * decides whether a result replaces the cached one. In a result, ms -2 marks a timeout or failure,
 * and isvalide is 1 after a finished ping and 2 after an exception.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Net.Sockets;
using System;
using SLua;
using System.Text;

namespace GameFrameWork {
[CustomLuaClass]
    public class PingManager:MonoBehaviour {
        /// <summary>
        /// Nothing in this class assigns it; the Lua binding exposes a setter for it.
        /// </summary>
        public static PingManager instance = null;
        /// <summary>
        /// 历史ping值表
        /// </summary>
        public List<PingVO> cacheList = new List<PingVO>();
        /// <summary>
        /// 上次更新时间 一般是5分钟更新一次
        /// </summary>
        public double updateTime = 0;
        /// <summary>
        /// Milliseconds; StartPing compares it with the elapsed realtimeSinceStartup times 1000.
        /// </summary>
        public static double TIMEOUT = 4000;
        public StringBuilder allPing = new StringBuilder();
        /// <summary>
        /// The comma-separated addresses each refresh pings; a script sets them.
        /// </summary>
        public string ipAllString = "";

        /// <summary>
        /// 对外提供 ping 服务器，先取缓存，同时发送一个去请求ping新值，没有缓存时，直接返回null
        /// </summary>
        /// <returns></returns>
        public PingVO GetPingVO() {
            // updateTime starts at 0, so no ping happens until Time.time passes 300: a call at 120
            // s returns null on an empty cache.
            double time = Time.time;
            //5分钟更新一次缓存
            if (time - updateTime > 300) {
                // While StartGetIp runs the cache starts empty, so each result is added directly.
                // The old entries, marked -1, are then appended behind the fresh ones for the
                // addresses this round did not ping.
                var tempList = new List<PingVO>();
                foreach (var item in cacheList) {
                    item.isvalide = -1;
                    tempList.Add(item);
                }
                //销毁缓存，然后重新ping，当更新值小于缓存中的值，并且更新值不为-2(-2表示超时没有响应) 则替换成最新值
                cacheList.Clear();
                // StartGetIp pings synchronously, so when it returns the cache already holds this
                // round's results.
                StartGetIp(ipAllString);
                updateTime = time;
                foreach (var item in tempList) {
                    if (!cacheList.Exists(c => c.ip == item.ip && c.port == item.port)) {
                        cacheList.Add(item);
                    }
                }
            }
            //返回缓存中的第一项
            PingVO curIp = null;
            // curIp is only set while it is still null, so it ends as the first entry, whatever
            // its ms, or null when the cache is empty.
            for (int i = 0; i < cacheList.Count; i++) {
                var item = cacheList[i];
                if (curIp == null) {
                    curIp = item;
                }
            }
            return curIp;
        }

        //防止状态改变运行期间对ping检查，检查前复制缓存，完成后用完成的项替换完成的项
        public void DestroyPingList(List<PingVO> list) {
            // An address the cache does not hold yet is added as it is.
            foreach (var item in list) {
                if (item != null && !cacheList.Exists(c => c.ip == item.ip && c.port == item.port)) {
                    cacheList.Add(item);
                }
            }
            for (int i = 0; i < cacheList.Count; i++) {
                var item = cacheList[i];
                foreach (var pingVO in list) {
                    if (pingVO == null)
                        continue;
                    // A result replaces the cached entry for the same ip and port only if four
                    // things hold: the result finished or failed (isvalide above 0), the cached
                    // entry was not set this round (isvalide not 1), the cached entry is stale or
                    // slower, and its ms is not -2. For example, a stale cached 80 ms entry is
                    // replaced by a fresh 120 ms result, while a cached entry with ms -2 is never
                    // replaced here.
                    if (item.ip == pingVO.ip && item.port == pingVO.port && pingVO.isvalide > 0 && item.isvalide != 1 && (item.isvalide == -1 || item.ms > pingVO.ms) && item.ms != -2) {
                        cacheList[i] = pingVO;
                        // Only the first matching result in the list replaces the entry.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 这里去ping 一堆
        /// </summary>
        public void StartGetIp(string allIp) {
            // Empty pieces are skipped, so "a,,b," pings only a and b. Pieces are not trimmed, and
            // an empty string pings nothing.
            string[] ips = allIp.Split(',');
            allPing.Clear();
            for (int i = 0; i < ips.Length; i++) {
                if (ips[i].Length == 0) {
                    continue;
                }
                StartPing(ips[i]);
            }
            Debug.Log("checkip" + allPing.ToString());
        }

        //单个ping测试
        private void StartPing(string ip) {
            Ping ping = new Ping(ip);
            // Each address holds this thread in the loop below for up to TIMEOUT, so three
            // unreachable addresses block it for about 12 seconds at 4000 ms each.
            double time = Time.realtimeSinceStartup * 1000;
            PingVO pinghelp = new PingVO(ip);
            try {
                while (true) {
                    if (ping.isDone) {
                        // Ping reports -1 when no reply came; it is stored as -2, so a failed
                        // reply and a timeout look the same.
                        if (ping.time == -1) {
                            pinghelp.ms = -2;
                        } else {
                            pinghelp.ms = ping.time;
                        }
                        break;
                    } else {
                        double usetime = Time.realtimeSinceStartup * 1000 - time;
                        if (usetime > TIMEOUT) {
                            pinghelp.ms = -2;
                            break;
                        }
                    }
                }
                // Set after the loop whether or not a reply came, so a timed-out result still
                // counts as finished, with ms -2.
                pinghelp.isvalide = 1;
                allPing.Append("  isDone:" + (int)(Time.realtimeSinceStartup * 1000 - time) + ":  ip" + ip + " ms:" + pinghelp.ms);
            } catch (Exception e) {
                pinghelp.ms = -2;
                pinghelp.isvalide = 2;
                Debug.LogError(e.Message);
            }
            // Each result is merged as soon as it exists, not at the end of the round.
            DestroyPingList(new List<PingVO> { pinghelp });
        }
    }
}
