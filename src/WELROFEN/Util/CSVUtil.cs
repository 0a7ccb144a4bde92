/*
 * Loads a text asset from Resources by name and splits it into rows of comma-separated fields; if
 * the asset is missing, reading its text throws NullReferenceException. PrintCSV writes the rows
 * back out as space-separated text.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace WELROFEN.Util
{
    public static class CSVUtil
    {
        public static List<string[]> ParseCSV(string fileName)
        {
            TextAsset tAsset;

            List<string[]> strDatas = new List<string[]>();

            // CSVをリソースフォルダから読み込む
            tAsset = Resources.Load(fileName) as TextAsset;
            // CSVDataにCSVファイルの中身を格納する
            StringReader sReader = new StringReader(tAsset.text);

            // CSVファイルを1行ずつ読む
            string lineData = string.Empty;
            while (sReader.Peek() != -1)
            {
                lineData = sReader.ReadLine();
                // Plain split with no quote handling: the line a,"b,c" gives three fields, and an
                // empty line gives one empty field.
                strDatas.Add(lineData.Split(','));
            }

            return strDatas;
        }

        public static string PrintCSV(List<string[]> csvDatas)
        {
            var sb = new System.Text.StringBuilder();
            foreach(var array in csvDatas) {
                foreach(var element in array) {
                    // Every field, the last included, is followed by one space before the line
                    // ends.
                    sb.Append(element).Append(" ");
                }
                sb.AppendLine();
            } 
            return sb.ToString();
        }

    }

}
