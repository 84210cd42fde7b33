/*
 * Builds the debug menu's data by reflection and runs its entries. On construction it scans
 * DebugFunctionSet for members carrying DebugEventSetAttribute and records each member name with
 * its memo in a dictionary and in an ordered name list. A button index therefore maps to a method
 * name, which EventCall invokes on the single DebugFunctionSet instance held in dat. Switch values
 * live in the static GameDatas.debugSwitch array. SwitchCall flips one of them and, when that
 * switch's DebugSwitchSet has Update set, calls every scene method marked
 * DebugSwitchEventCallAttribute through FuctionCall.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CoreSystem.DebugMonitor;

namespace CoreSystem.DebugMonitor
{
    /// <summary>
    /// デバッグスイッチ設定クラス
    /// </summary>
    public class DebugSwitchSet
    {
        /// <summary>
        /// Plain holder. Index is matched against a switch number by the lookup methods, Memo is
        /// the label text, and Update decides whether toggling the switch triggers the scene-wide
        /// switch broadcast.
        /// </summary>
        public DebugSwitchSet(int index,string memo,bool update)
        {
            Index = index;
            Memo = memo;
            Update = update;
        }

        /// <summary>
        /// インデックス
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// ヘッダ
        /// </summary>
        public string Memo { get; private set; }

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update { get; private set; }
    }

    /// <summary>
    /// デバッグメニュー用 デバッグ機能実行クラス
    /// </summary>
    public class DebugMonitorFunction
    {

        /// <summary>
        /// 機能セット
        /// </summary>
        DebugFunctionSet dat;

        /// <summary>
        /// 機能リスト格納用ハッシュテーブル
        /// </summary>
        private Dictionary<string, string> _eventlist = new Dictionary<string, string>();

        /// <summary>
        /// 機能メソッド格納リスト
        /// </summary>
        private List<string> _eventName = new List<string>();

        /// <summary>
        /// The function set is created first because AddEventList reads its type and EventCall
        /// later invokes methods on this instance, so both event tables are ready as soon as
        /// construction ends.
        /// </summary>
        public DebugMonitorFunction()
        {
            dat = new DebugFunctionSet();
            AddEventList();
        }
        /// <summary>
        /// キーメモ取得ハッシュ
        /// </summary>
        /// <param name="k">キー</param>
        /// <returns>デバッグスイッチ</returns>
        public DebugSwitchSet GetSwitchSet(int k)
        {
            // Linear scan with no early exit, so when several entries share an index the last one
            // wins; returns null when no entry matches.
            DebugSwitchSet o = null;
            for (int i = 0; i < dat.SwitchSet.Length; i++)
            {
                DebugSwitchSet s = dat.SwitchSet[i];
                if (s.Index == k)
                {
                    o = s;
                }
            }
            return (o);
        }

        /// <summary>
        /// キーメモ取得ハッシュ
        /// </summary>
        /// <param name="k">キー</param>
        /// <returns>メモ</returns>
        public string GetSwitchMemo(int k)
        {
            // Same scan as GetSwitchSet but returns only the memo, with an empty string when no
            // entry has this index, which leaves that toggle's label blank.
            string o = string.Empty;
            for (int i = 0; i < dat.SwitchSet.Length; i++)
            {
                DebugSwitchSet s = dat.SwitchSet[i];
                if (s.Index == k)
                {
                    o = s.Memo;
                }
            }
            return o;
        }

        /// <summary>
        /// イベントリスト取得
        /// </summary>
        /// <returns>イベントリスト</returns>
        public Dictionary<string, string>.KeyCollection GetEventKeys()
        {
            return this._eventlist.Keys;
        }

        /// <summary>
        /// キーメモ取得ハッシュ
        /// </summary>
        /// <param name="k">キー</param>
        /// <returns>メモ</returns>
        public string GetEventMemo(string k)
        {
            // Indexer lookup, so a name that AddEventList did not register throws
            // KeyNotFoundException instead of returning an empty memo.
            return this._eventlist[k];
        }

        /// <summary>
        /// キーメモ取得ハッシュ
        /// </summary>
        /// <param name="i">インデックス</param>
        /// <returns>メモ</returns>
        public string GetEventMemo(int i)
        {
            string o = string.Empty;
            // Indices at or past the registered count give an empty string; with five events, i =
            // 7 returns empty, so callers can label a fixed row of buttons without checking the
            // count.
            if (i < _eventName.Count)
            {
                o = _eventlist[_eventName[i]];
            }
            return o;
        }

        /// <summary>
        /// 指定インデックスのイベント実行
        /// </summary>
        /// <param name="i">インデックス</param>
        public void EventCall(int i)
        {
            // Maps a button position to the method name that AddEventList stored at that position,
            // then invokes it by name.
            EventCall(_eventName[i]);
        }

        /// <summary>
        /// 指定名のイベント実行
        /// </summary>
        /// <param name="n">メソッド名</param>
        public void EventCall(string n)
        {

            // Looks the method up by name on dat's runtime type and calls it with no arguments, so
            // registered methods are expected to take no parameters.
            Type t = dat.GetType();
            var method = t.GetMethod(n);
            method.Invoke(dat, null);
        }

        /// <summary>
        /// 機能テーブル作成
        /// </summary>
        public void AddEventList()
        {
            // DeclaredOnly limits the scan to members written in DebugFunctionSet itself, leaving
            // out inherited ones, while Public | NonPublic includes private members too.
            var members = typeof(DebugFunctionSet).GetMembers
                (System.Reflection.BindingFlags.Public
           | System.Reflection.BindingFlags.NonPublic
           | System.Reflection.BindingFlags.Instance
           | System.Reflection.BindingFlags.DeclaredOnly);

            // Both tables are cleared first, so calling this again rebuilds them rather than
            // appending. The list keeps registration order, and the integer overloads index into
            // that order.
            this._eventlist.Clear();
            this._eventName.Clear();
            foreach (var member in members)
            {
                object[] attributes =
                    member.GetCustomAttributes(typeof(DebugEventSetAttribute), false);
                foreach (DebugEventSetAttribute attribute in attributes)
                {
                    // Dictionary.Add throws on a repeated key, so two same-named members that both
                    // carry the attribute, such as overloads, cannot both be registered.
                    this._eventlist.Add(member.Name, attribute.Memo);
                    this._eventName.Add(member.Name);
                }
            }
        }

        /// <summary>
        /// ゲームデータのスイッチバリューをセットする
        /// </summary>
        /// <param name="b">スイッチバリュー</param>
        public void SetSwitchInit(bool[] b)
        {
            // Copies by the length of GameDatas.debugSwitch, so b must hold at least that many
            // values; any extra values in b are ignored.
            for (int i = 0; i < GameDatas.debugSwitch.Length; i++)
            {
                GameDatas.debugSwitch[i] = b[i];
            }

        }
        /// <summary>
        /// 指定インデックスのスイッチコール
        /// </summary>
        /// <param name="i">インデックス</param>
        /// <param name="b">トグル</param>
        public bool SwitchCall(int i, bool b)
        {
            // b is the switch's current state. It is inverted, stored and returned, so passing
            // false stores true and returns true.
            b = !b;
            GameDatas.debugSwitch[i] = b;
            DebugSwitchSet Set = GetSwitchSet(i);
            // Only switches whose entry has Update true trigger the scene-wide broadcast.
            if (Set.Update == true)
            {
                SwitchCall();
            }
            return (b);
        }


        /// <summary>
        /// 無条件コール
        /// </summary>
        public void SwitchCall()
        {
            this.FuctionCall<DebugSwitchEventCallAttribute>();
        }

        public void FuctionCall<T>()
        {
            // Walks every active GameObject and each MonoBehaviour on it, reflecting only the
            // methods declared on that behaviour's own class. Any method carrying attribute T is
            // invoked with no arguments, and the whole scene is rescanned on every call.
            var objects = UnityEngine.Object.FindObjectsOfType<GameObject>();
            foreach (var go in objects)
            {
                MonoBehaviour[] behaviours = go.GetComponents<MonoBehaviour>();
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    var methods = behaviour.GetType().GetMethods(System.Reflection.BindingFlags.Public
                   | System.Reflection.BindingFlags.NonPublic
                   | System.Reflection.BindingFlags.Instance
                   | System.Reflection.BindingFlags.DeclaredOnly);
                    foreach (var method in methods)
                    {
                        object[] attributes = method.GetCustomAttributes(typeof(T), false);
                        // The loop body runs once per matching attribute instance, so a method
                        // with one T attribute is called once.
                        foreach (T attribute in attributes)
                        {
                            method.Invoke(behaviour, null);
                        }
                    }
                }
            }
        }
    }

}
