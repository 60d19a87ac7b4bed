/*
 * Filters chat text against a keyword tree. Replace first strips some emoji surrogate pairs, then
 * walks the text and turns each keyword match into a single "*". Matching descends the tree one
 * character per level from the root and skips the punctuation listed in sym, so separators typed
 * inside a keyword do not defeat it. Query only tests whether a match starts at the front of the
 * string. GetKeyBoardHeight is unrelated: it asks the SDK for the on-screen keyboard height.
 */
namespace Dalmedex.NX
{
    using UnityEngine;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using Soldevio.SDK;
    using LitJson;

    public class KeyWordTools
    {
        static KeyWordTools _instance = new KeyWordTools();
        private KeyWordTools(){}
        public static KeyWordTools Instance { get { return _instance; } }
        /// <summary>
        /// Root of the tree, set by KeyWordProxy after loading; while it is null nothing matches.
        /// </summary>
        public KeyWordTreeB keyTreeB = null;
        //特殊符号
        const string sym = " /\\!@#$%^&*￥…（）！()-=_+—~·`';:,.<>?？，。：；、'‘’“”【】[]{}|\"";

        public bool Query(string word)
        {
            byte symbol;
            return 0 < this.QueryLen(word, out symbol, keyTreeB, 0);
        }

        /// <summary>
        /// 用*替换文字中的屏蔽字
        /// </summary>
        /// <param name="word">替换对象字符串</param>
        /// <returns>替换后字符串</returns>
        public string Replace(string word)
        {
            // Emoji go first because QueryLen does not skip them, so one placed between the
            // characters of a keyword would break the match.
            string filtered = FilterEmoji(word);
            return ReplaceSymbol(filtered);
        }

        public string FilterEmoji(string word)
        {
            // Removes a surrogate pair whose high half is D83C or D83D and whose low half lies in
            // the listed range; a new Regex is built on each call.
            string patternCp = "\\uD83C[\\uDF00-\\uDFFF]|\\uD83D[\\uDC00-\\uDE4F]";
            Regex reCp = new Regex(patternCp);
            return reCp.Replace(word, string.Empty);
        }

        /// <summary>
        /// 根据头数据匹配
        /// </summary>
        private KeyWordTreeB GetDataByKey(char key, KeyWordTreeB parent)
        {
            // Linear scan of the children. The first child with the key wins, and null means there
            // is no branch for this character.
            foreach(KeyWordTreeB item in parent.data)
            {
                if (key == item.key)
                    return item;
            }
            return null;
        }

        /// <summary>
        /// Returns the matched length and, through symbol, the count of skipped symbol characters;
        /// the caller adds the two to skip the whole span. Example: the tree holds a then b, and b
        /// is an end node with depth 2. For "a.b" the walk takes a, skips '.' (symbol 1), reaches
        /// b, finds nothing after it and returns 2 with symbol 1. ReplaceSymbol then drops 2 + 1
        /// characters and writes one "*".
        /// </summary>
        private int QueryLen(string word, out byte symbol, KeyWordTreeB parent, byte symbolNum = 0)
        {
            if (null == parent) 
            {
                symbol = symbolNum;
                return 0;
            } //find end...

            if (string.IsNullOrEmpty(word))
            {
                symbol = symbolNum;
                return 0;
            }
            char key = word[0];

            //特殊符号处理
            foreach (var s in sym)
            {
                if (key == s)
                {
                    ++symbolNum;
                    symbol = symbolNum;
                    return this.QueryLen(word.Substring(1), out symbol, parent, symbolNum);
                }
            }

            KeyWordTreeB tree = GetDataByKey(key, parent);
            if (null != tree)
            {
                symbol = symbolNum;
                if (tree.isEnd)
                {
                    int n = this.QueryLen(word.Substring(1), out symbol, tree, symbolNum);
                    // Prefers a longer match further on; falls back to this node's depth, the
                    // length of the word ending here, and the symbols counted up to here.
                    if (0 == n) symbol = symbolNum;
                    return 0 < n ? n : tree.depth;
                }
                else
                {
                    // A word that runs out at a node which does not end a keyword is no match.
                    if (1 >= word.Length) return 0;
                    return this.QueryLen(word.Substring(1), out symbol, tree, symbolNum);
                }
            }

            symbol = symbolNum;
            return 0;
        }

        private string ReplaceSymbol(string word)
        {
            if (string.IsNullOrEmpty(word))
                return string.Empty;

            StringBuilder builder = new StringBuilder();
            //遍历到尾部
            while (0 < word.Length)
            {
                int len;
                byte symbol;
                len = this.QueryLen(word, out symbol, keyTreeB, 0);
                // A symbol before a word is kept; the word is matched from the next character.
                if (0 == len || 0 <= sym.IndexOf(word[0]))
                {
                    builder.Append(word[0]);
                    word = word.Substring(1);
                }
                else
                {
                    builder.Append("*");
                    word = word.Substring(len + symbol);
                }
            }

            return builder.ToString();
        }

        // 获取键盘高度(相对于height的一个比例float)
        public float GetKeyBoardHeight()
        {
            string ret = JhSDKInterface.Instance.SDKCallWithReturn("getKeyboardHeight", null);
            JsonData result = JsonMapper.ToObject(ret);  
            // The height is in pixels, a whole or a fractional number.
            float height = result["height"].IsDouble ? (float)(double)result["height"] : (int)result["height"] * 1.0f;
            // The PC SDK reports height 0, which gives 1.0. With Screen.height 1920 and height 600
            // the result is 1320 / 1920 = 0.6875.
            return (Screen.height - height) / Screen.height;
        }
    }
}
