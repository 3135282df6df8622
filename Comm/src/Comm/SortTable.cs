using System;
using System.Collections.Generic;

namespace Comm
{
    /// <summary>
    /// A string key/value pair kept in plain lists. Numeric values are stored via ToString, which
    /// uses the current culture, so 1.5 may become "1,5".
    /// </summary>
    public class SortTable : IComparable
    {

        private string _key;
        /// <summary>
        /// 字典key解决IComparer不可控问题之：提供比较的排序键。
        /// </summary>
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private string _value;
        /// <summary>
        /// 字典value解决IComparer不可控问题之：字典值
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// string重载
        /// </summary>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public SortTable(string _key, string _value)
        {
            this._key = _key;
            this._value = _value;
        }
        /// <summary>
        /// int重载
        /// </summary>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public SortTable(string _key, int _value)
        {
            this._key = _key;
            this._value = _value.ToString();
        }

        /// <summary>
        /// double重载
        /// </summary>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public SortTable(string _key, double _value)
        {
            this._key = _key;
            this._value = _value.ToString();
        }

        /// <summary>
        /// decimal重载
        /// </summary>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public SortTable(string _key, decimal _value)
        {
            this._key = _key;
            this._value = _value.ToString();
        }


        #region 动态方法调用体系

        /// <summary>
        ///  interface IComparable
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        int IComparable.CompareTo(object obj)
        {
            // Sorts by key length, longest first: keys "a", "abcd", "ab" sort as "abcd", "ab",
            // "a". Equal lengths compare equal and List.Sort need not keep their order. obj must
            // be a SortTable.
            return ((SortTable)obj)._key.Length.CompareTo(this._key.Length);
        }

        /// <summary>
        /// SetValue，已经存在key则设置其值，否则添加
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public static void SetValue(IList<SortTable> ht, string _key, string _value)
        {
            // On an empty list this has the same outcome as the loop below.
            if (ht.Count == 0)
            {
                ht.Add(new SortTable(_key, _value));
                return;
            }

            bool flag = false;
            foreach (SortTable kvp in ht)
            {
                // Case-sensitive ordinal match. Only the first entry with this key is updated, and
                // an entry with a null Key throws here.
                if (kvp.Key.Equals(_key))
                {
                    kvp.Value = _value;
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                ht.Add(new SortTable(_key, _value));
            }
        }
        /// <summary>
        /// int重载
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public static void SetValue(IList<SortTable> ht, string _key, int _value)
        {
            SetValue(ht, _key, _value.ToString());
        }
        /// <summary>
        /// double重载
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public static void SetValue(IList<SortTable> ht, string _key, double _value)
        {
            SetValue(ht, _key, _value.ToString());
        }
        /// <summary>
        /// decimal重载
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public static void SetValue(IList<SortTable> ht, string _key, decimal _value)
        {
            SetValue(ht, _key, _value.ToString());
        }

        #endregion
    }
}
