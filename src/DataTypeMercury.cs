/*
 * Decodes fixed-layout 256-byte alcohol test packets into the fields of MachineAlcoholeTest and
 * moves them to and from an Access-style database. initTitle reads a header packet from ItemData:
 * record count, device ID, calibration date, ten column titles and their show flags. It then
 * writes the titles and flags to the titles row through UpdateTitle. initRecord reads one record
 * packet from RecordData (BCD date and time, unit, reading, temperature, mode and ten field texts)
 * and then calls InsertOrUpdateData. getAllHeaderLineText builds export column names from the
 * decoded titles, while getQueryData rebuilds the titles from the database and builds one object
 * per matching tb1 row.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;


namespace HID_PnP_Demo
{
    class DataTypeMercury : MachineAlcoholeTest, ICloneable
    {
        /// <summary>
        /// Header packet buffer. initTitle reads up to index 241, so any array assigned here needs
        /// at least 242 bytes.
        /// </summary>
        public byte[] ItemData = new byte[256];
        /// <summary>
        /// Record packet buffer. initRecord reads up to index 243, so any array assigned here needs
        /// at least 244 bytes.
        /// </summary>
        public byte[] RecordData = new byte[256];



        public DataTypeMercury()
        {


        }
        /// <summary>
        /// Any selector other than exactly "Record" (case-sensitive) stores the bytes as header
        /// data. The array reference is kept, not copied.
        /// </summary>
        public DataTypeMercury(string RecordOrTitle, byte[] initalData)
        {
            if (RecordOrTitle == "Record")
            {
                RecordData = initalData;
            }
            else
            {
                ItemData = initalData;
            }
        }
        public override object Clone()
        {
            DataTypeMercury clone = new DataTypeMercury();
            return clone;
        }
        public override void initRecord(byte[] initalData, string caliTime)
        {
            RecordData = initalData;
            bool blIndex = BytesToInt16(ref VRecordIndex, getRecordData(3, 4));
            if (!blIndex)
            {
                VRecordIndex = -1;
            }
            // Offsets are inclusive: date/time 5-10 (six bytes), unit 11, reading 12-13,
            // temperature 15-16, mode 18 and calibration date 48-50. Bytes 14 and 17 are not read.
            datetime = getRecordData(5, 10);
            unitCode = getRecordData(11, 11);
            Alcohol = getRecordData(12, 13);
            Temperature = getRecordData(15, 16);
            TestModle = getRecordData(18, 18);
            CalibrationTime = getRecordData(48, 50);
            // BitConverter.ToString gives each byte as two hex digits joined by '-', and those
            // digits are parsed as decimal, so the bytes must be BCD: 0x12 gives 12. The "20"
            // prefix turns the first part into a four-digit year. A byte with a digit A-F makes
            // int.Parse throw.
            string calDate = "20" + BitConverter.ToString(CalibrationTime);
            string datetimeString = "20" + BitConverter.ToString(datetime);
            int[] time = new int[6];
            int[] calDateValues = new int[6];
            // One loop walks the six date/time parts. While j is below 3 it also parses the three
            // calibration parts, which share the year, month and day positions.
            int j = 0;
            string[] calDateParts = calDate.Split('-');
            foreach (string part in datetimeString.Split('-'))
            {
                time[j] = int.Parse(part);
                if (j < 3)
                {
                    calDateValues[j] = int.Parse(calDateParts[j]);
                }
                j++;
            }
            //时间真正解析
            // A bad record date throws here; a bad calibration date keeps the previous one.
            Vdatetime = new DateTime(time[0], time[1], time[2], time[3], time[4], time[5]);
            try
            {
                VCalibrationTime = new DateTime(calDateValues[0], calDateValues[1], calDateValues[2], 0, 0, 0);
            }
            catch (Exception)
            {

            }
            // The unit byte is read as BCD too: 0x05 becomes 5, while 0x10 becomes 10, which
            // getUnitName maps to "--".
            VunitCode = getUnitName(int.Parse(BitConverter.ToString(unitCode)));
            // getAcohol reads the unitCode field set above, and getAcoholString reads VAlcohol and
            // VunitCode. These lines must therefore stay after the unit decode and in this order.
            VAlcohol = getAcohol(Alcohol);
            vAlcoholString = getAcoholString();
            // Temperature is a plain 16-bit binary value in the machine's byte order, not BCD.
            VTemperature = BitConverter.ToUInt16(Temperature, 0);
            VTestModle = getModeName(int.Parse(BitConverter.ToString(TestModle)));
            // Field 1 (bytes 51-68) and field 8 (188-205) are 18 bytes long; the other fields are
            // 16. The gaps between the ranges are not read.
            Feiled1Value = getRecordData(51, 68);
            Feiled2Value = getRecordData(72, 87);
            Feiled3Value = getRecordData(91, 106);
            Feiled4Value = getRecordData(110, 125);
            Feiled5Value = getRecordData(131, 146);
            Feiled6Value = getRecordData(150, 165);
            Feiled7Value = getRecordData(169, 184);
            Feiled8Value = getRecordData(188, 205);
            Feiled9Value = getRecordData(209, 224);
            Feiled10Value = getRecordData(228, 243);

            // Removing two characters at index 13 of field 1 and at index 4 of field 8 trims both
            // to 16 characters, the same length as the other fields.
            VFeiled1Value = System.Text.Encoding.ASCII.GetString(Feiled1Value).Remove(13, 2);
            VFeiled2Value = System.Text.Encoding.ASCII.GetString(Feiled2Value);
            VFeiled3Value = System.Text.Encoding.ASCII.GetString(Feiled3Value);
            VFeiled4Value = System.Text.Encoding.ASCII.GetString(Feiled4Value);
            VFeiled5Value = System.Text.Encoding.ASCII.GetString(Feiled5Value);
            VFeiled6Value = System.Text.Encoding.ASCII.GetString(Feiled6Value);
            VFeiled7Value = System.Text.Encoding.ASCII.GetString(Feiled7Value);
            VFeiled8Value = System.Text.Encoding.ASCII.GetString(Feiled8Value).Remove(4, 2);
            VFeiled9Value = System.Text.Encoding.ASCII.GetString(Feiled9Value);
            VFeiled10Value = System.Text.Encoding.ASCII.GetString(Feiled10Value);

            //处理掉"00000000"后的信息
            RemoveStringBehindZero(ref VFeiled1Value);
            RemoveStringBehindZero(ref VFeiled2Value);
            RemoveStringBehindZero(ref VFeiled3Value);
            RemoveStringBehindZero(ref VFeiled4Value);
            RemoveStringBehindZero(ref VFeiled5Value);
            RemoveStringBehindZero(ref VFeiled6Value);
            RemoveStringBehindZero(ref VFeiled7Value);
            RemoveStringBehindZero(ref VFeiled8Value);
            RemoveStringBehindZero(ref VFeiled9Value);
            RemoveStringBehindZero(ref VFeiled10Value);

            // Runs last so it sees every decoded value; caliTime is passed through unchanged.
            InsertOrUpdateData(caliTime);

        }


        public override void initTitle(byte[] initalData)
        {
            ItemData = initalData;
            // The record count is bytes 2-3 read as big-endian hex, not BCD: 0x01,0x2C gives
            // "012C", which is 300.
            string countHex = BitConverter.ToString(getItemData(2, 3));
            recordCount = Convert.ToInt16(countHex.Replace("-", ""), 16);
            DeviceID = getItemData(4, 7);
            // The device ID is the four bytes as eight hex digits with no separators:
            // 0x00,0x12,0xAB,0xCD gives "0012ABCD".
            VDeviceID = BitConverter.ToString(DeviceID).Replace("-", "");

            // Ten show flags, one per title. A flag of 1 keeps the title in getAllHeaderLineText
            // directly, and in getQueryData through the stored hideIndex.
            isTitleShow = getItemData(8, 17);
            CalibrationTime = getItemData(18, 20);
            string calDate = "20" + BitConverter.ToString(CalibrationTime);
            // Unlike initRecord, this parses the whole "20yy-MM-dd" text with DateTime.Parse. A
            // failure keeps the previous VCalibrationTime.
            try
            {
                VCalibrationTime = DateTime.Parse(calDate);
            }
            catch (Exception)
            {


            }

            // Title offsets differ from the record field offsets. Each title is 16 bytes, and
            // bytes 37-65, 114-129, 178-193 and 242-255 are left unread.
            Feiled1 = getItemData(21, 36);
            Feiled2 = getItemData(66, 81);
            Feiled3 = getItemData(82, 97);
            Feiled4 = getItemData(98, 113);
            Feiled5 = getItemData(130, 145);
            Feiled6 = getItemData(146, 161);
            Feiled7 = getItemData(162, 177);
            Feiled8 = getItemData(194, 209);
            Feiled9 = getItemData(210, 225);
            Feiled10 = getItemData(226, 241);



            VFeiled1 = System.Text.Encoding.ASCII.GetString(Feiled1);
            VFeiled2 = System.Text.Encoding.ASCII.GetString(Feiled2);
            VFeiled3 = System.Text.Encoding.ASCII.GetString(Feiled3);
            VFeiled4 = System.Text.Encoding.ASCII.GetString(Feiled4);
            VFeiled5 = System.Text.Encoding.ASCII.GetString(Feiled5);
            VFeiled6 = System.Text.Encoding.ASCII.GetString(Feiled6);
            VFeiled7 = System.Text.Encoding.ASCII.GetString(Feiled7);
            VFeiled8 = System.Text.Encoding.ASCII.GetString(Feiled8);
            VFeiled9 = System.Text.Encoding.ASCII.GetString(Feiled9);
            VFeiled10 = System.Text.Encoding.ASCII.GetString(Feiled10);
            //处理掉"00000000"后的信息
            RemoveStringBehindZero(ref VFeiled1);
            RemoveStringBehindZero(ref VFeiled2);
            RemoveStringBehindZero(ref VFeiled3);
            RemoveStringBehindZero(ref VFeiled4);
            RemoveStringBehindZero(ref VFeiled5);
            RemoveStringBehindZero(ref VFeiled6);
            RemoveStringBehindZero(ref VFeiled7);
            RemoveStringBehindZero(ref VFeiled8);
            RemoveStringBehindZero(ref VFeiled9);
            RemoveStringBehindZero(ref VFeiled10);
            //处理Access的特殊字符(access不支持[]特殊字符)
            ReplaceAccessSPCharactors(ref VFeiled1);
            ReplaceAccessSPCharactors(ref VFeiled2);
            ReplaceAccessSPCharactors(ref VFeiled3);
            ReplaceAccessSPCharactors(ref VFeiled4);
            ReplaceAccessSPCharactors(ref VFeiled5);
            ReplaceAccessSPCharactors(ref VFeiled6);
            ReplaceAccessSPCharactors(ref VFeiled7);
            ReplaceAccessSPCharactors(ref VFeiled8);
            ReplaceAccessSPCharactors(ref VFeiled9);
            ReplaceAccessSPCharactors(ref VFeiled10);
            //更新数据库
            UpdateTitle();



        }
        /// <summary>
        /// bool更新成功，false更新失败
        /// 更新简体中文标题到数据库titles表
        /// </summary>
        /// <returns></returns>
        public override bool UpdateTitle()
        {
            // Flags are joined as decimal numbers with '-': flags 1,0,1 give "1-0-1-", and the
            // trailing dash is then cut to leave "1-0-1", the form getQueryData splits.
            // isTitleShow must hold at least one flag; with none, LastIndexOf returns -1 and
            // Remove throws.
            string hideIndex = "";
            foreach (byte flag in isTitleShow)
            {
                hideIndex += flag + "-";
            }
            hideIndex = hideIndex.Remove(hideIndex.LastIndexOf("-"));
            // The titles pass through EscapeSqlText because they are packet text placed inside
            // quotes. hideIndex holds only digits and dashes. Only the row with id 1 is updated.
            string strSql = string.Format(" update titles set title1='{0}',title2='{1}',title3='{2}',title4='{3}',title5='{4}',title6='{5}',title7='{6}',title8='{7}',title9='{8}',title10='{9}',hideIndex='{10}' where id=1", EscapeSqlText(VFeiled1), EscapeSqlText(VFeiled2), EscapeSqlText(VFeiled3), EscapeSqlText(VFeiled4), EscapeSqlText(VFeiled5), EscapeSqlText(VFeiled6), EscapeSqlText(VFeiled7), EscapeSqlText(VFeiled8), EscapeSqlText(VFeiled9), EscapeSqlText(VFeiled10), hideIndex);

            int changed = DbSQL.ExecuteSql(strSql);
            // Success means exactly one row changed. If there is no row with id 1 the method
            // returns false; no row is inserted.
            if (changed == 1)
            {

                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns a copy of ItemData from startIndex to endIndex inclusive, so (2,3) gives two
        /// bytes. The loop visits indexes 0-255 and copies only those in range, so result positions
        /// past index 255 stay zero. An endIndex beyond the buffer's length throws, and an endIndex
        /// one below startIndex gives an empty array.
        /// </summary>
        public byte[] getItemData(int startIndex, int endIndex)
        {
            byte[] vPayload = new byte[endIndex - startIndex + 1];
            for (int i = 0, j = 0; i < 256; i++)
            {
                if (i >= startIndex && i <= endIndex)
                {
                    vPayload[j] = ItemData[i];
                    j++;
                }
            }
            return vPayload;
        }
        /// <summary>
        /// Same inclusive copy as getItemData, taken from RecordData.
        /// </summary>
        public byte[] getRecordData(int startIndex, int endIndex)
        {
            byte[] vPayload = new byte[endIndex - startIndex + 1];
            for (int i = 0, j = 0; i < 256; i++)
            {
                if (i >= startIndex && i <= endIndex)
                {
                    vPayload[j] = RecordData[i];
                    j++;
                }
            }
            return vPayload;
        }
        /// <summary>
        /// 获取导出Excel的所有列名
        /// 设计到数据库
        /// </summary>
        /// <param name="headerline"></param>
        public override void getAllHeaderLineText(ref string[] headerline)
        {
            // Twenty-five slots: 0-5 hold fixed names and 12-21 hold the ten decoded titles. Every
            // other slot is set to null below, including the Temperature and GPS names. A new
            // array is built on each call, so a caller may change the one it receives.
            string[] HeaderLines = new[] {
                "Device",
                "Record No.",
                "Data/Time",
                "Calibration Data",
                "Alcohol Content",
                "Test Mode",
                "Temperature",
                "GPSlo",
                "GPSla",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                ""};
            headerline = HeaderLines;
            //从数据库中获取
            headerline[12] = VFeiled1;
            headerline[13] = VFeiled2;
            headerline[14] = VFeiled3;
            headerline[15] = VFeiled4;
            headerline[16] = VFeiled5;
            headerline[17] = VFeiled6;
            headerline[18] = VFeiled7;
            headerline[19] = VFeiled8;
            headerline[20] = VFeiled9;
            headerline[21] = VFeiled10;

            headerline[6] = null;
            headerline[7] = null;
            headerline[8] = null;
            headerline[9] = null;
            headerline[10] = null;
            headerline[11] = null;
            headerline[22] = null;
            headerline[23] = null;
            headerline[24] = null;

            // Needs isTitleShow with at least ten flags, as initTitle sets. Any flag other than 1
            // nulls the matching title slot; for example, flag 0 at k=2 clears slot 14.
            for (int k = 0; k < 10; k++)
            {
                if (isTitleShow[k] != 1)
                {
                    headerline[k + 12] = null;
                }
            }



        }

        /// <summary>
        /// 查询范围之内的数据库记录
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="snNumber"></param>
        /// <param name="Result"></param>
        public override void getQueryData(string startTime, string endTime, string snNumber, ref List<MachineAlcoholeTest> Result, ref string[] titles)
        {
            // Uses Access SQL, with bracketed names for columns containing spaces and #...# date
            // literals. Both time bounds are exclusive and rows come back in ID order.
            string strSql = string.Format("SELECT tb1.ID, * FROM tb1 " +
                  "WHERE (((tb1.[Device Number])='{0}') " +
                  "AND ((tb1.[Date Time])>#{1}# AND (tb1.[Date Time])<#{2}#)) " +
                  "ORDER BY tb1.ID  ", EscapeSqlText(snNumber), EscapeSqlDate(startTime), EscapeSqlDate(endTime));

            string queryTitleSql = " SELECT * FROM titles WHERE id=1  ";

            // Same 25-slot layout as getAllHeaderLineText, except that slot 6 is empty text here;
            // it is nulled below either way.
            string[] HeaderLineString = new[] {
                "Device",
                "Record No.",
                "Data/Time",
                "Calibration Data",
                "Alcohol Content",
                "Test Mode",
                "",
                "GPSlo",
                "GPSla",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                ""};
            titles = HeaderLineString; //从数据库获取


            DataSet titleSet = DbSQL.Query(queryTitleSql);

            // Rows[0] needs the titles row with id 1 to exist; an empty result throws here.
            titles[12] = titleSet.Tables[0].Rows[0]["title1"].ToString();
            titles[13] = titleSet.Tables[0].Rows[0]["title2"].ToString();
            titles[14] = titleSet.Tables[0].Rows[0]["title3"].ToString();
            titles[15] = titleSet.Tables[0].Rows[0]["title4"].ToString();
            titles[16] = titleSet.Tables[0].Rows[0]["title5"].ToString();
            titles[17] = titleSet.Tables[0].Rows[0]["title6"].ToString();
            titles[18] = titleSet.Tables[0].Rows[0]["title7"].ToString();
            titles[19] = titleSet.Tables[0].Rows[0]["title8"].ToString();
            titles[20] = titleSet.Tables[0].Rows[0]["title9"].ToString();
            titles[21] = titleSet.Tables[0].Rows[0]["title10"].ToString();
            titles[6] = null;
            titles[7] = null;
            titles[8] = null;
            titles[9] = null;
            titles[10] = null;
            titles[11] = null;
            titles[22] = null;
            titles[23] = null;
            titles[24] = null;


            // hideIndex is the '-'-joined flag string written by UpdateTitle. Every part other
            // than "1" nulls a title slot, starting at index 12 as in getAllHeaderLineText.
            string hideString = titleSet.Tables[0].Rows[0]["hideIndex"].ToString();
            // An empty hideIndex splits into one empty part, which nulls only slot 12. Only 13
            // parts fit, since slot 24 is the last one.
            string[] indexString = hideString.Split('-');
            for (int k = 0; k < indexString.Length; k++)
            {
                if (!indexString[k].Equals("1"))
                {
                    titles[k + 12] = null;
                }
            }

            // Result is only appended to, so entries from earlier calls remain in the list.
            DataSet ds = DbSQL.Query(strSql);
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {

                DataTypeMercury mercury = new DataTypeMercury();
                mercury.VDeviceID = ds.Tables[0].Rows[i]["Device Number"].ToString();
                // The record index is stored in the fieldex1 column. int.Parse throws on an empty
                // or non-numeric cell, as do the other parses below.
                mercury.VRecordIndex = int.Parse(ds.Tables[0].Rows[i]["fieldex1"].ToString());
                mercury.Vdatetime = DateTime.Parse(ds.Tables[0].Rows[i]["Date Time"].ToString());
                int unitCode = int.Parse(ds.Tables[0].Rows[i]["Unit"].ToString());
                mercury.VunitCode = getUnitName(unitCode);
                // BrAC holds the stored reading. It is formatted with the stored unit code, using
                // the same width rules as the record decode.
                double d = double.Parse(ds.Tables[0].Rows[i]["BrAC"].ToString());
                mercury.vAlcoholString = mercury.getAcoholString(unitCode.ToString(), mercury.VunitCode, d);

                mercury.VTestModle = getModeName(int.Parse(ds.Tables[0].Rows[i]["Test Mode"].ToString()));
                mercury.VCalibrationTime = DateTime.Parse(ds.Tables[0].Rows[i]["Calibrate Date"].ToString());

                mercury.VGPSLO = ds.Tables[0].Rows[i]["GPSLOD"].ToString();
                mercury.VGPSLA = ds.Tables[0].Rows[i]["GPSLAD"].ToString();

                mercury.VFeiled1Value = ds.Tables[0].Rows[i]["Field Name1"].ToString();
                mercury.VFeiled2Value = ds.Tables[0].Rows[i]["Field Name2"].ToString();
                mercury.VFeiled3Value = ds.Tables[0].Rows[i]["Field Name3"].ToString();
                mercury.VFeiled4Value = ds.Tables[0].Rows[i]["Field Name4"].ToString();
                mercury.VFeiled5Value = ds.Tables[0].Rows[i]["Field Name5"].ToString();
                mercury.VFeiled6Value = ds.Tables[0].Rows[i]["Field Name6"].ToString();
                mercury.VFeiled7Value = ds.Tables[0].Rows[i]["Field Name7"].ToString();
                mercury.VFeiled8Value = ds.Tables[0].Rows[i]["Field Name8"].ToString();
                mercury.VFeiled9Value = ds.Tables[0].Rows[i]["Field Name9"].ToString();
                mercury.VFeiled10Value = ds.Tables[0].Rows[i]["Field Name10"].ToString();
                Result.Add(mercury);

            }
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles single quotes so the value stays inside a quoted SQL string: it's becomes
            // it''s. A null value is returned as null, and string.Format writes it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        private static string EscapeSqlDate(string value)
        {
            // Removes every '#' so the value cannot close the #...# date literal early.
            return value == null ? null : value.Replace("#", "");
        }

        /// <summary>
        /// Maps unit codes 0-8 to unit labels. Codes 7 and 8 both give "g/L", and any other code
        /// gives "--".
        /// </summary>
        private string getUnitName(int ID)
        {
            string unitName1 = "mg/100mL";
            string unitName2 = "mg/L";
            string unitName3 = "%";
            string unitName4 = "g/100mL";
            string unitName5 = "%.";
            string unitName6 = "ug/100mL";
            string unitName7 = "mg/mL";
            string unitName8 = "g/L";
            string unitName9 = "g/L";
            if (ID == 0)
            {
                return unitName1;
            }
            else if (ID == 1)
            {
                return unitName2;
            }
            else if (ID == 2)
            {
                return unitName3;
            }
            else if (ID == 3)
            {
                return unitName4;
            }
            else if (ID == 4)
            {
                return unitName5;
            }
            else if (ID == 5)
            {
                return unitName6;
            }
            else if (ID == 6)
            {
                return unitName7;
            }
            else if (ID == 7)
            {
                return unitName8;
            }
            else if (ID == 8)
            {
                return unitName9;
            }
            return "--";
        }
        /// <summary>
        /// Codes 0 and 1 both give Auto, 2 gives Refuse, 4 Manual and 8 Discontinued. Any other
        /// value, such as 3, gives "--".
        /// </summary>
        private string getModeName(int ID)
        {
            string modeName1 = "Auto";
            string modeName2 = "Refuse";
            string modeName3 = "Manual";
            string modeName4 = "Discontinued";
            if (ID == 0)
            {
                return modeName1;
            }
            else if (ID == 1)
            {
                return modeName1;
            }
            else if (ID == 2)
            {
                return modeName2;
            }
            else if (ID == 4)
            {
                return modeName3;
            }
            else if (ID == 8)
            {
                return modeName4;
            }
            return "--";
        }
        /// <summary>
        /// Reads the two reading bytes as four BCD digits: 0x12,0x34 gives "1234". For unit 0 or 5
        /// the digits are hundreds, tens, ones and tenths (123.4); for other units they are ones,
        /// tenths, hundredths and thousandths (1.234). A digit A-F makes a parse fail and the
        /// result becomes -1. Depends on the unitCode field being set first.
        /// </summary>
        private Double getAcohol(Byte[] Alcohol)
        {
            Double value = 0.0;
            String bcdText = BitConverter.ToString(Alcohol).Remove(2, 1);
            String[] digits = new String[]{
                bcdText.Substring(0,1),
                bcdText.Substring(1,1),
                bcdText.Substring(2,1),
                bcdText.Substring(3,1)
            };

            try
            {

                if (int.Parse(BitConverter.ToString(unitCode)) == 0 || int.Parse(BitConverter.ToString(unitCode)) == 5)
                {
                    value = int.Parse(digits[0]) * 100 + int.Parse(digits[1]) * 10 + int.Parse(digits[2]) + int.Parse(digits[3]) * 0.1;
                }
                else
                {
                    value = int.Parse(digits[0]) + int.Parse(digits[1]) * 0.1 + int.Parse(digits[2]) * 0.01 + int.Parse(digits[3]) * 0.001;
                }
            }
            catch (Exception)
            {

                value = -1;

            }

            return value;

        }
        /// <summary>
        /// Formats VAlcohol with a width that fits its unit. Unit 0 or 5 uses "000.0", so 5 gives
        /// "005.0mg/100mL"; other units use "0.000", as in "1.234mg/L". A non-BCD unit byte throws
        /// here, outside any try.
        /// </summary>
        private String getAcoholString()
        {
            if (int.Parse(BitConverter.ToString(unitCode)) == 0 || int.Parse(BitConverter.ToString(unitCode)) == 5)
            {
                return VAlcohol.ToString("000.0") + VunitCode;
            }
            else
            {
                return VAlcohol.ToString("0.000") + VunitCode;
            }

        }
        /// <summary>
        /// Same formatting as the parameterless version, but takes a decimal unit code string and a
        /// reading from the database in place of instance fields.
        /// </summary>
        private String getAcoholString(string unitCode, string VunitCode, double Dvalcohol)
        {

            if (int.Parse(unitCode) == 0 || int.Parse(unitCode) == 5)
            {
                return Dvalcohol.ToString("000.0") + VunitCode;
            }
            else
            {
                return Dvalcohol.ToString("0.000") + VunitCode;
            }

        }



    }
}
