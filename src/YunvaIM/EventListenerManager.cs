/*
 * Keeps one multicast callback per protocol value, so handlers can subscribe, unsubscribe and be
 * invoked with an object argument. AddListener and RemoveListener combine or strip delegates while
 * holding a lock on the table. Invoke holds that lock only for the lookup, calls the delegate
 * outside it, and logs any exception a handler throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace YunvaIM
{
    /// <summary>
    /// 回调管理
    /// </summary>
    public static class EventListenerManager
    {

        /// <summary>
        /// 回调字典
        /// </summary>
        private static Dictionary<ProtocolEnum, Delegate> mProtocolEventTable = new Dictionary<ProtocolEnum, Delegate>();

        /// <summary>
        /// 添加监听
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="kHandler"></param>
        public static void AddListener(ProtocolEnum protocolEnum, Callback<object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (!mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    mProtocolEventTable.Add(protocolEnum, null);
                }
                // Delegate.Combine with a null first argument returns kHandler alone, so the null
                // placeholder added above becomes the first handler. Adding the same handler twice
                // makes it run twice per Invoke.
                mProtocolEventTable[protocolEnum] = (Callback<object>)Delegate.Combine((Callback<object>)mProtocolEventTable[protocolEnum], kHandler);
            }
        }

        /// <summary>
        /// 移除监听
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="kHandler"></param>
        public static void RemoveListener(ProtocolEnum protocolEnum, Callback<object> kHandler)
        {
            lock (mProtocolEventTable)
            {
                if (mProtocolEventTable.ContainsKey(protocolEnum))
                {
                    mProtocolEventTable[protocolEnum] = (Callback<object>)Delegate.Remove((Callback<object>)mProtocolEventTable[protocolEnum], kHandler);
                    // Once the last handler is removed the key is dropped, so removal leaves no
                    // null entries behind.
                    if (mProtocolEventTable[protocolEnum] == null)
                    {
                        mProtocolEventTable.Remove(protocolEnum);
                    }
                }
            }
        }

        /// <summary>
        /// 执行监听委托
        /// </summary>
        /// <param name="protocolEnum"></param>
        /// <param name="arg1"></param>
        public static void Invoke(ProtocolEnum protocolEnum, object arg1)
        {
            try
            {
                Delegate hDelegate;
                bool have;
                lock (mProtocolEventTable)
                {
                    have = mProtocolEventTable.TryGetValue(protocolEnum, out hDelegate);
                }
                if (have)
                {
                    // The delegate read under the lock is called after the lock is released, so
                    // handlers can add or remove listeners while it runs; since delegates are
                    // immutable, those changes apply from the next Invoke.
                    Callback<object> callback = (Callback<object>)hDelegate;
                    if (callback != null)
                    {
                        callback(arg1);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// 清空字典
        /// </summary>
        public static void UnInit()
        {
            // Drops every handler for every protocol at once.
            mProtocolEventTable.Clear();
        }

    }
}
