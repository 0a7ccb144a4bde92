/*
 * Unity test behaviour that, on Start, takes two love numbers from Util.DBUtil.GetLoveNum with
 * fixed arguments, looks up the enthusiasm value plus the blood-type and sex factors for a fixed
 * pairing, and logs an expression built from their product.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WELROFEN.Data
{
    public class DataTestScript : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {
            var own = Util.DBUtil.GetLoveNum(1920, 1, 2);
            var other = Util.DBUtil.GetLoveNum(1920, 1, 8);

            // The two love numbers serve as the one-based row and column of the enthusiasm table.
            int enthu = DBManager.GetEnthusiasm(own, other);
            float bloodEnthu = DBManager.GetBloodEnthusiasm(DataDefine.BloodType.B, DataDefine.BloodType.O);
            float sexEnth = DBManager.GetSexEnthusiasm(DataDefine.SexType.Male, DataDefine.SexType.Female);

            Debug.Log((enthu * bloodEnthu*sexEnth) * 100/(enthu*bloodEnthu*sexEnth));
        }

        private void TestCSV()
        {
        }

        private void TestDB()
        {
        }

        private void FromCSVToDB(List<string[]> csvDatas, string tableName)
        {
            Debug.Log("FromCSVToDB end");
        }
    }
}
