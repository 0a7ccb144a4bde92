/*
 * Converts an object to Base64 text through BinaryFormatter, and converts Base64 text back to an
 * object. The two methods are inverse, so a round trip needs the same serializable type on both
 * sides.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace WELROFEN.Util {
  public static class SerializeUtil {
    /// <summary>
    /// オブジェクトをBase64形式にシリアライズ
    /// </summary>
    public static string SerializeObject(object objectToSerialize) {
      var binFormat = new BinaryFormatter();
      var buffer = new MemoryStream();
      try {
        binFormat.Serialize(buffer, objectToSerialize);
        buffer.Position = 0;
        return Convert.ToBase64String(buffer.ToArray());
      } finally {
        // 閉じないとロックがかかって、「アクセス競合」などの例外が発生して困る
        buffer.Close();
      }
    }
    /// <summary>
    /// Base64でシリアライズされたオブジェクトを逆シリアライズ
    /// </summary>
    public static T DeserializeObject<T>(string str) {
      var binFormat = new BinaryFormatter();
      // Text that is not valid Base64 throws FormatException here, before anything is
      // deserialized.
      var byteArray = Convert.FromBase64String(str);
      var buffer = new MemoryStream(byteArray);
      try {
        // The cast throws InvalidCastException when the stored object is not a T.
        return (T)binFormat.Deserialize(buffer);
      } finally {
        // 閉じないとロックがかかって、「アクセス競合」などの例外が発生して困る
        buffer.Close();
      }
    }
  }
}
