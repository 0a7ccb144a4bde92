/*
 * Creates one T for each closed type on the first request and returns that same object afterwards.
 */
using System;

namespace WELROFEN.Util {
    /// <summary>
    /// できるだけ手軽にシングルトンを使いたいので
    /// 便利関数を追加した <typeparamref name="T"/> 用のクラス
    /// 
    /// <see cref="Singleton{T}"/>
    /// </summary>
    public class Singleton<T> where T : new() {
        private static T instance;
        private static bool instantiated = false;

        public Singleton() { }

        public static T Instance { get { return GetInstance(); } }

        /// <summary>
        /// シングルトンのインスタンスを取得
        /// </summary>
        public static T GetInstance() {
            // A flag, rather than a null check, marks creation, so value-type T and default values
            // are handled too.
            if (instantiated) return instance;
            else {
                // Uses the public parameterless constructor that the new() constraint requires.
                instance = Activator.CreateInstance<T>();
                instantiated = true;
                return instance;
            }
        }
    }
}
