/*
 * Marks classes or structs for debug log output, either under specific keys or for every key.
 */
using System;
using System.Collections.Generic;
 
namespace WELROFEN.Util {
    /// <summary>
    /// デバッグログ出力対象に取り込むためのAttribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = true, AllowMultiple = false)]
    public class DumpAttribute : Attribute {
        /// <summary>
        /// Stays null when the parameterless constructor is used.
        /// </summary>
        public IEnumerable<string> keys;
        /// <summary>
        /// デバッグログ出力対象に取り込むためのAttribute
        /// 
        /// 指定したキー別に処理を出力
        /// </summary>
        public DumpAttribute(params string[] keys) {
            // With keys given, isAllOn stays false, even for an empty key list.
            this.keys = keys;
        }
        /// <summary>
        /// デバッグログ出力対象に取り込むためのAttribute
        /// 
        /// 常に出力
        /// </summary>
        public DumpAttribute() { isAllOn = true; }
        /// <summary>
        /// 常に出力対象とするかをチェック
        /// </summary>
        public bool isAllOn { get; private set; }
    }
}
