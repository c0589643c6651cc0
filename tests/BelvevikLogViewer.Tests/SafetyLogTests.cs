/*
 * Tests SafetyFileSystem on logs built by SafetyLogFile: decoding MakeLog's records in ring order,
 * compiling a bit field through the internal DataTypeGenerator, and refusing a log with an unknown
 * version, a write pointer off the record grid, or text content. MakeLog is also used by
 * QueryTests to load safety events into the viewer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using SafetyLog.Consts;
using SafetyLog.Model.FileSystem;
using Xunit;

namespace BelvevikLogViewer.Tests
{
    public class SafetyLogTests
    {
        /// <summary>
        /// Before any test of the class runs, the working directory becomes the test binaries'
        /// folder, so paths relative to it resolve there.
        /// </summary>
        static SafetyLogTests() => Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Slots 2 and 3 carry session 3, the others session 7, which ToArray also writes as the
        /// first session id and into the PLC status.
        /// </summary>
        internal static SafetyLogFile MakeLog() => new SafetyLogFile()
            .Record(0, 16, 7, 1_700_000_003_000, 0x0102_0005, 0x0003_0302u, 0x0005_0009u)
            .Record(1, 32, 7, 1_700_000_004_000, 0, 0x0002_0100u, 5u, 6u, 7u, 8u)
            .Record(2, 1, 3, 1_700_000_000_000, 0, 2u, 0x2E315746u, 0x00000032u, 0, 0, 0, 1_000u, 0)
            .Record(3, 17, 3, 1_700_000_001_000, 0, 0x0000_0001u)
            .Record(4, 16, 7, 1_700_000_002_000, 0, 0x0000_0203u);

        [Fact]
        public void ReadsRecordsInRingOrderAndDecodesTheirData()
        {
            var fs = new SafetyFileSystem(MakeLog().ToArray());

            Assert.Equal((2L, "Dio"), (fs.ModuleId.Key, fs.ModuleId.Value));
            Assert.Equal("2.4.1", fs.PlcStatus.Version);
            // With the write pointer at slot 2 the records read 2, 3, 4, 0, 1, and empty slot 5
            // yields none; their log types 1, 17, 16, 16, 32 give these mnemonics in that order.
            Assert.Equal(new[] { "IDENT", "STATE_REQ", "STATE", "STATE", "CHANNELS" }, fs.DataRecords.Select(r => r.Record.Mnemonics));
            // The two session-3 records are expected Lost, the session-7 ones Save.
            Assert.Equal(new[] { SessionStatus.Lost, SessionStatus.Lost, SessionStatus.Save, SessionStatus.Save, SessionStatus.Save },
                fs.DataRecords.Select(r => r.Status).ToArray());
            // Slot 2's 1_700_000_000_000 ms since 1970 are 2023-11-14 22:13:20.
            Assert.Equal(new DateTime(2023, 11, 14, 22, 13, 20), fs.DataRecords[0].Record.MessageDateTime);

            var ident = fs.DataRecords[0].DataField;
            Assert.Equal(("Module id", (object)2u), ((string)ident[0].Key, ident[0].Value));
            Assert.Equal("FW1.2           ", ident[1].Value);
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1), ident[2].Value);

            // Record 3 in ring order is slot 0, the only one with a nonzero error code.
            var state = fs.DataRecords[3].DataField;
            Assert.Equal(5, state.Length);
            Assert.Equal("Run", state[0].Value.ToString());
            Assert.Equal("Safety", state[1].Value.ToString());
            Assert.Equal(true, state[2].Value);
            Assert.Equal(true, state[3].Value);
            Assert.Equal("101", state[4].Value.ToString());
            Assert.Equal("Run", state[4].Value.GetType().GetProperty("mode").GetValue(state[4].Value).ToString());
            Assert.Equal("Error: System; 2; 5;", "Error: " + fs.DataRecords[3].Record.Error);

            var channels = fs.DataRecords[4].DataField;
            // From slot 1, the first field is read as channel states, and the words 5 to 8 come
            // back unchanged as an array.
            Assert.Equal("Off, On, Fault, Off", string.Join(", ", ((System.Collections.IEnumerable)channels[0].Value).Cast<object>()));
            Assert.Equal(new uint[] { 5, 6, 7, 8 }, channels[1].Value);
        }

        [Fact]
        public void ABitFieldOfAModuleListedUnderANegativeIdCompiles()
        {
            var logType = (LogType)new XmlSerializer(typeof(LogType)).Deserialize(new StringReader(
                "<LogType xmlns=\"DataEventSchema\"><events><event name=\"TEST\" code=\"900\" /></events><modulesData><module id=\"-2\" />"
                + "<data loggerVersion=\"any\"><field name=\"flags\"><type>ushort</type><bitFields><bitField name=\"low\" startPosition=\"0\" length=\"3\" /></bitFields></field></data></modulesData></LogType>"));
            // GenerateDataStruct is static and non-public, so it is found by name through
            // reflection.
            var generate = typeof(SafetyFileSystem).Assembly.GetType("SafetyLog.Service.EventDataParcer.DataTypeGenerator")
                .GetMethod("GenerateDataStruct", BindingFlags.Static | BindingFlags.NonPublic);

            // Called with the one parsed log type and no enumerators; the assertion reads the
            // property type from the generated assembly.
            var assembly = (Assembly)generate.Invoke(null, new object[] { new[] { logType }, new enumerator[0] });
            Assert.Equal("flags_Bits_any_any", assembly.GetType("SafetyLog.Service.EventDataParcer.Types.TEST_any_any").GetProperty("flags").PropertyType.Name);
        }

        [Fact]
        public void RefusesWhatIsNotAReadableSafetyLog()
        {
            var unknownVersion = MakeLog();
            unknownVersion.Version = 0x0203;
            Assert.Throws<NotSupportedException>(() => new SafetyFileSystem(unknownVersion.ToArray()));

            var badArea = MakeLog().ToArray();
            // DataBegin + 10 replaces the write pointer at offset 20 and is not on a 64-byte
            // record boundary.
            BitConverter.GetBytes(SafetyLogFile.DataBegin + 10).CopyTo(badArea, 20);
            Assert.Throws<InvalidDataException>(() => new SafetyFileSystem(badArea));

            // IsSafetyLog checks raw bytes without building the file system, and a StdLogger-style
            // text line is rejected.
            Assert.True(SafetyFileSystem.IsSafetyLog(MakeLog().ToArray()));
            Assert.False(SafetyFileSystem.IsSafetyLog(Encoding.ASCII.GetBytes("2024-01-01 10:00:00.000 [I] started\n")));
        }
    }
}
