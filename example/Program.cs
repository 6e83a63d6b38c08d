/*
 * Runs DataTypeMercury once from start to finish against an Access file that sits beside the
 * executable. It runs tables.sql on the first start only. It then feeds one hand-built title
 * packet and two record packets into DataTypeMercury. Finally it reads the header, queries the
 * stored records back and prints them. initTitle must run before initRecord, because each record
 * is saved with the device number and calibration date of the last title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace HID_PnP_Demo
{
    static class Program
    {
        static void Main()
        {
            string dbFile = Path.Combine(AppContext.BaseDirectory, "Alcohol.mdb");
            // Existence is checked before anything touches the file, so the schema script runs
            // only when the file was absent.
            bool isNew = !File.Exists(dbFile);
            DbSQL.connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dbFile;
            if (isNew)
            {
                // Statements are split on every ';' and blank pieces, such as the one after the
                // last semicolon, are skipped, so tables.sql must hold no ';' inside a statement.
                foreach (string statement in File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tables.sql")).Split(';'))
                {
                    if (statement.Trim().Length > 0)
                    {
                        DbSQL.ExecuteSql(statement);
                    }
                }
            }

            // 标题包：记录数2，设备号12345678，标题1、2、3显示，校准日期2024-01-15
            byte[] title = new byte[256];
            // Packets are zero-filled 256-byte buffers, so every text field ends at the first
            // unwritten byte. Bytes 2-3 hold the record count big-endian and bytes 4-7 the device
            // number, which comes back as VDeviceID and is passed to the query below.
            Put(title, 2, 0x00, 0x02);
            Put(title, 4, 0x12, 0x34, 0x56, 0x78);
            // Ten show flags, one per title slot; only titles flagged 1 appear in the header.
            Put(title, 8, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0);
            Put(title, 18, 0x24, 0x01, 0x15);
            Put(title, 21, Encoding.ASCII.GetBytes("Name"));
            // Comes back as Plate (car): brackets in titles are turned into parentheses before
            // saving.
            Put(title, 66, Encoding.ASCII.GetBytes("Plate [car]"));
            Put(title, 82, Encoding.ASCII.GetBytes("Place"));

            DataTypeMercury mercury = new DataTypeMercury();
            mercury.initTitle(title);
            // The calibration date decoded from the title is handed to each record in yyyy-MM-dd
            // form and written to its Calibrate Date column.
            string caliTime = mercury.VCalibrationTime.ToString("yyyy-MM-dd");
            mercury.initRecord(Record(1, 0x10, 0x01, 0x23, "Smith", "AB-123"), caliTime);
            mercury.initRecord(Record(2, 0x11, 0x00, 0x00, "Jones", "CD-456"), caliTime);

            string[] header = null;
            mercury.getAllHeaderLineText(ref header);
            List<MachineAlcoholeTest> records = new List<MachineAlcoholeTest>();
            string[] titles = null;
            // Only records of this device whose time lies inside the range are returned; titles
            // receives the same shown-title array as header.
            mercury.getQueryData("2024-03-01 00:00:00", "2024-04-01 00:00:00", mercury.VDeviceID, ref records, ref titles);

            Console.WriteLine("Titles: " + string.Join(" | ", titles));
            Console.WriteLine("Header: " + string.Join(" | ", header));
            foreach (MachineAlcoholeTest record in records)
            {
                Console.WriteLine("{0} {1:yyyy-MM-dd HH:mm:ss} {2} {3} {4} {5} {6}", record.VRecordIndex, record.Vdatetime,
                    record.vAlcoholString, record.VTestModle, record.VFeiled1Value, record.VFeiled2Value, record.VFeiled3Value);
            }
        }

        // 记录包：2024-03-15 hour:30:05（hour为BCD），单位mg/L，自动模式，校准日期2024-01-15
        static byte[] Record(byte index, byte hour, byte alcoholHigh, byte alcoholLow, string name, string plate)
        {
            byte[] record = new byte[256];
            // The record index is big-endian in bytes 3-4 and the date-time starts at byte 5 as
            // BCD year, month, day, hour, minute, second. Byte 11 is the unit code and bytes 12-13
            // the alcohol digits, so 0x01 0x23 reads as 0.123mg/L.
            Put(record, 3, 0x00, index);
            Put(record, 5, 0x24, 0x03, 0x15, hour, 0x30, 0x05);
            Put(record, 11, 0x01, alcoholHigh, alcoholLow);
            Put(record, 48, 0x24, 0x01, 0x15);
            // The zeroed buffer ends each value; a name longer than 21 bytes would run into the
            // plate at offset 72.
            Put(record, 51, Encoding.ASCII.GetBytes(name));
            Put(record, 72, Encoding.ASCII.GetBytes(plate));
            Put(record, 91, Encoding.ASCII.GetBytes("Main St"));
            return record;
        }

        static void Put(byte[] packet, int offset, params byte[] bytes)
        {
            // CopyTo throws ArgumentException when the bytes do not fit between offset and the end
            // of the packet.
            bytes.CopyTo(packet, offset);
        }
    }
}
