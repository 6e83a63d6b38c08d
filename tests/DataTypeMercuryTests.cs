/*
 * xUnit tests that run DataTypeMercury against a real Access file. Each test gets a new database
 * in the temp directory, built from tables.sql. It feeds in hand-made title and record packets,
 * then checks what lands in the titles table or comes back from getQueryData. The packet builders
 * fill only the offsets these checks depend on and leave every other byte zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

// DbSQL's connection string is static: the database tests must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HID_PnP_Demo
{
    public class DataTypeMercuryTests : IDisposable
    {
        private readonly DataTypeMercury mercury = new DataTypeMercury();
        /// <summary>
        /// A new GUID name per instance; xUnit constructs the class once per test, so no test sees
        /// another's rows.
        /// </summary>
        private readonly string dbFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mdb");

        public DataTypeMercuryTests()
        {
            // Same schema setup as Main, but run every time because the file name is always new.
            DbSQL.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFile;
            foreach (string statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tables.sql")).Split(';'))
            {
                if (statement.Trim().Length > 0)
                {
                    DbSQL.ExecuteSql(statement);
                }
            }
        }

        public void Dispose()
        {
            // Runs after each test and removes that test's database file.
            File.Delete(dbFile);
        }

        private static byte[] Title(byte[] deviceId)
        {
            byte[] title = new byte[256];
            deviceId.CopyTo(title, 4);
            // The flags alternate 1,0 and end 1,1, so the hideIndex and header checks can tell
            // shown slots from hidden ones.
            new byte[] { 1, 0, 1, 0, 1, 0, 1, 0, 1, 1 }.CopyTo(title, 8);
            new byte[] { 0x24, 0x01, 0x15 }.CopyTo(title, 18);
            // The bytes after the NUL must be dropped, and the brackets in title 3 must come out
            // as parentheses.
            Encoding.ASCII.GetBytes("Name\0junk").CopyTo(title, 21);
            Encoding.ASCII.GetBytes("Plate").CopyTo(title, 66);
            Encoding.ASCII.GetBytes("Place [x]").CopyTo(title, 82);
            return title;
        }

        private static byte[] Record(byte index, byte month, string name)
        {
            byte[] record = new byte[256];
            // Only the low byte of the big-endian index is set; byte 3 stays 0.
            record[4] = index;
            // BCD date-time with the month as a parameter, then unit 0x01 and alcohol 0x01 0x23,
            // expected back as 0.123mg/L.
            new byte[] { 0x24, month, 0x15, 0x10, 0x30, 0x05, 0x01, 0x01, 0x23 }.CopyTo(record, 5);
            // Test mode byte; 0x04 is expected to decode as Manual.
            record[18] = 0x04;
            new byte[] { 0x24, 0x01, 0x15 }.CopyTo(record, 48);
            Encoding.ASCII.GetBytes(name).CopyTo(record, 51);
            // The apostrophe must come back unchanged in VFeiled2Value.
            Encoding.ASCII.GetBytes("it's").CopyTo(record, 72);
            return record;
        }

        private List<MachineAlcoholeTest> Query(string deviceId, out string[] titles)
        {
            List<MachineAlcoholeTest> result = new List<MachineAlcoholeTest>();
            titles = null;
            // Fixed range: records built with month 0x03 fall inside it, those with 0x02 before
            // it.
            mercury.getQueryData("2024-03-01 00:00:00", "2024-04-01 00:00:00", deviceId, ref result, ref titles);
            return result;
        }

        [Fact]
        public void InitTitleSavesTitlesCutAtNulWithBracketsReplacedAndFlags()
        {
            mercury.initTitle(Title(new byte[] { 0x12, 0x34, 0x56, 0x78 }));

            DataRow row = DbSQL.Query("SELECT * FROM titles WHERE id=1").Tables[0].Rows[0];
            Assert.Equal("Name", row["title1"]);
            Assert.Equal("Plate", row["title2"]);
            Assert.Equal("Place (x)", row["title3"]);
            Assert.Equal("1-0-1-0-1-0-1-0-1-1", row["hideIndex"]);
        }

        [Fact]
        public void InitRecordTwiceThenGetQueryDataGivesTheDecodedRecordOnce()
        {
            mercury.initTitle(Title(new byte[] { 0x12, 0x34, 0x56, 0x78 }));
            mercury.initRecord(Record(7, 0x03, "Smith"), "2024-01-15");
            // The second identical record takes the update path, so exactly one result is
            // expected.
            mercury.initRecord(Record(7, 0x03, "Smith"), "2024-01-15");

            MachineAlcoholeTest record = Assert.Single(Query("12345678", out _));
            Assert.Equal(7, record.VRecordIndex);
            Assert.Equal(new DateTime(2024, 3, 15, 10, 30, 5), record.Vdatetime);
            Assert.Equal(new DateTime(2024, 1, 15), record.VCalibrationTime);
            Assert.Equal("0.123mg/L", record.vAlcoholString);
            Assert.Equal("Manual", record.VTestModle);
            Assert.Equal("Smith", record.VFeiled1Value);
            Assert.Equal("it's", record.VFeiled2Value);
        }

        [Fact]
        public void GetQueryDataLeavesOutAnotherDeviceAndARecordOutsideTheRange()
        {
            mercury.initTitle(Title(new byte[] { 0x12, 0x34, 0x56, 0x78 }));
            mercury.initRecord(Record(1, 0x03, "In"), "2024-01-15");
            mercury.initRecord(Record(2, 0x02, "Before"), "2024-01-15");
            // Later records are saved under this title's device number, so record 3 belongs to
            // 99999999 and must be filtered out.
            mercury.initTitle(Title(new byte[] { 0x99, 0x99, 0x99, 0x99 }));
            mercury.initRecord(Record(3, 0x03, "Other"), "2024-01-15");

            Assert.Equal("In", Assert.Single(Query("12345678", out _)).VFeiled1Value);
        }

        [Fact]
        public void GetAllHeaderLineTextAndGetQueryDataKeepOnlyTitlesFlaggedOne()
        {
            mercury.initTitle(Title(new byte[] { 0x12, 0x34, 0x56, 0x78 }));
            string[] header = null;
            mercury.getAllHeaderLineText(ref header);
            Query("12345678", out string[] titles);

            // Title slots start at index 12 of the header; the slot whose flag is 0 stays null
            // rather than being removed, so positions stay fixed.
            Assert.Equal("Name", header[12]);
            Assert.Null(header[13]);
            Assert.Equal("Place (x)", header[14]);
            // getQueryData must hand back the same contents as getAllHeaderLineText.
            Assert.Equal(header, titles);
        }
    }
}
