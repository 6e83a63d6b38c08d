/*
 * Base type for one alcohol tester's decoded record. Raw packet slices sit in the byte[] fields
 * and decoded values in the V-prefixed fields, while subclasses supply packet parsing, title
 * handling and queries. The shared helpers turn bytes into numbers and clean text for Access. They
 * also save a decoded record into tb1 by updating on device number and record index, then
 * inserting if nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;


namespace HID_PnP_Demo
{
    /// <summary>
    /// 酒精测试仪的基类：解码后的字段、数据库读写和导出列名
    /// </summary>
    abstract class MachineAlcoholeTest
    {
        public int VRecordIndex;
        public byte[] datetime;
        public byte[] unitCode;
        public byte[] Alcohol;
        public byte[] Temperature;
        public byte[] TestModle;
        public byte[] CalibrationTime;
        public byte[] DeviceID;
        public byte[] isTitleShow;
        public byte[] Feiled1, Feiled2, Feiled3, Feiled4, Feiled5, Feiled6, Feiled7, Feiled8, Feiled9, Feiled10;
        public byte[] Feiled1Value, Feiled2Value, Feiled3Value, Feiled4Value, Feiled5Value, Feiled6Value, Feiled7Value, Feiled8Value, Feiled9Value, Feiled10Value;

        public DateTime Vdatetime;
        public DateTime VCalibrationTime;
        public string VunitCode;
        public string vAlcoholString;
        public string VTestModle;
        public string VDeviceID;
        public string VGPSLO;
        public string VGPSLA;
        public string VFeiled1, VFeiled2, VFeiled3, VFeiled4, VFeiled5, VFeiled6, VFeiled7, VFeiled8, VFeiled9, VFeiled10;
        /// <summary>
        /// Saved in order to the columns Field Name1 to Field Name10 of tb1.
        /// </summary>
        public string VFeiled1Value, VFeiled2Value, VFeiled3Value, VFeiled4Value, VFeiled5Value, VFeiled6Value, VFeiled7Value, VFeiled8Value, VFeiled9Value, VFeiled10Value;
        public double VAlcohol;
        public int VTemperature;
        public int recordCount;

        public abstract object Clone();
        public abstract void initRecord(byte[] initalData, string caliTime);
        public abstract void initTitle(byte[] initalData);
        public abstract bool UpdateTitle();
        public abstract void getAllHeaderLineText(ref string[] headerline);
        public abstract void getQueryData(string startTime, string endTime, string snNumber, ref List<MachineAlcoholeTest> Result, ref string[] titles);

        /// <summary>
        /// 两个字节按大端读成数，与记录数的读法相同：0x01 0x02 得 258。
        /// 转换失败返回false，value保持不变
        /// </summary>
        public bool BytesToInt16(ref int value, byte[] data)
        {
            try
            {
                // Each byte becomes two hex digits, and the joined text is parsed base 16. For
                // example 0x80 0x00 gives "8000", which is -32768 because Convert reads the top
                // bit as a sign. Three or more bytes overflow Int16 and land in the catch. value
                // is assigned only after the conversion succeeds.
                value = Convert.ToInt16(BitConverter.ToString(data).Replace("-", ""), 16);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 去掉第一个'\0'及其后的内容
        /// </summary>
        public void RemoveStringBehindZero(ref string text)
        {
            // For "Name\0junk" the result is "Name"; text without a NUL is left unchanged, and a
            // null text throws.
            int zero = text.IndexOf('\0');
            if (zero >= 0)
            {
                text = text.Substring(0, zero);
            }
        }

        /// <summary>
        /// Access不支持[]，换成()
        /// </summary>
        public void ReplaceAccessSPCharactors(ref string text)
        {
            // For example "Place [x]" becomes "Place (x)".
            text = text.Replace('[', '(').Replace(']', ')');
        }

        /// <summary>
        /// 把解码后的记录存入tb1：同一设备号和记录号的行已存在则更新，否则插入。
        /// Access按位置绑定参数，所以参数按SQL中的顺序添加
        /// </summary>
        public void InsertOrUpdateData(string caliTime)
        {
            // 最后两个值是update的条件：设备号，记录号
            object[] values = {
                Vdatetime, int.Parse(BitConverter.ToString(unitCode)), VAlcohol, int.Parse(BitConverter.ToString(TestModle)),
                caliTime, VGPSLO, VGPSLA, VFeiled1Value, VFeiled2Value, VFeiled3Value, VFeiled4Value, VFeiled5Value,
                VFeiled6Value, VFeiled7Value, VFeiled8Value, VFeiled9Value, VFeiled10Value, VDeviceID, VRecordIndex };
            // The SET list and WHERE clause follow the order of values. The insert below names its
            // columns in that same order, with Device Number and fieldex1 last, so one array
            // serves both statements. Unit and Test Mode come from int.Parse of the byte's hex
            // text, so 0x12 is stored as 12, while 0x0A or an array of more than one byte throws
            // FormatException.
            string update = "update tb1 set [Date Time]=?, Unit=?, BrAC=?, [Test Mode]=?, [Calibrate Date]=?, GPSLOD=?, GPSLAD=?, " +
                "[Field Name1]=?, [Field Name2]=?, [Field Name3]=?, [Field Name4]=?, [Field Name5]=?, " +
                "[Field Name6]=?, [Field Name7]=?, [Field Name8]=?, [Field Name9]=?, [Field Name10]=? " +
                "where [Device Number]=? and fieldex1=?";
            // Update comes first; when no row has this device number and record index, 0 rows
            // change and the row is inserted, so saving the same record twice leaves one row.
            if (DbSQL.ExecuteSql(update, ToParameters(values)) == 0)
            {
                string insert = "insert into tb1 ([Date Time], Unit, BrAC, [Test Mode], [Calibrate Date], GPSLOD, GPSLAD, " +
                    "[Field Name1], [Field Name2], [Field Name3], [Field Name4], [Field Name5], " +
                    "[Field Name6], [Field Name7], [Field Name8], [Field Name9], [Field Name10], [Device Number], fieldex1) " +
                    "values (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";
                // Fresh parameters are built because an OleDbParameter can belong to only one
                // command's parameter collection.
                DbSQL.ExecuteSql(insert, ToParameters(values));
            }
        }

        private static OleDbParameter[] ToParameters(object[] values)
        {
            OleDbParameter[] parms = new OleDbParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // The name "?" plays no part in binding; a null value becomes DBNull.Value so the
                // column is written as NULL.
                parms[i] = new OleDbParameter("?", values[i] ?? DBNull.Value);
            }
            return parms;
        }
    }
}
