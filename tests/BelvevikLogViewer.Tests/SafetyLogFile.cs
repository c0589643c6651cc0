/*
 * Builds the bytes of a safety log for tests. Record fills slot images, and ToArray lays out the
 * header, the six session entries, part of the PLC status and the slot images in a buffer of
 * DataBegin plus Slots records. Public fields let a test change the version, sessions, slot count,
 * write slot, system state or firmware text before ToArray. Record returns the instance so calls
 * chain, and ToArray writes a new buffer on each call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SafetyLog.Model.SystemStatus;

namespace BelvevikLogViewer.Tests
{
    /// <summary>
    /// Builds a safety log as the controller writes it: two headers, the parameter area, the PLC
    /// status, then a ring of 64-byte records whose write pointer is DeviceDataEnd.
    /// </summary>
    internal class SafetyLogFile
    {
        public const int DataBegin = 2048;
        public const int RecordSize = 64;
        public ushort Version = 0x0101;
        public uint[] SessionIds = { 7, 0, 0, 0, 0, 0 };
        public int Slots = 6;
        /// <summary>
        /// ToArray writes DataBegin + WriteSlot * RecordSize as the write pointer, 2176 for slot 2,
        /// where reading of the ring begins.
        /// </summary>
        public int WriteSlot = 2;
        public uint SysState = 2;
        public string PlcVersion = "2.4.1";
        /// <summary>
        /// Sixteen slot images can be held, but ToArray copies only those below Slots.
        /// </summary>
        private readonly byte[][] _records = new byte[16][];

        public SafetyLogFile Record(int slot, ushort logType, uint sessionId, ulong msSince1970, uint errCode, params uint[] data)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // A record starts with 20 bytes: time in ms since 1970, log type, two fixed bytes,
            // error code and session id; the data words follow, so 11 of them fit in one 64-byte
            // slot.
            writer.Write(msSince1970);
            writer.Write(logType);
            writer.Write((byte)2);
            writer.Write((byte)5);
            writer.Write(errCode);
            writer.Write(sessionId);
            foreach (var word in data) writer.Write(word);
            _records[slot] = stream.ToArray();
            return this;
        }

        public byte[] ToArray()
        {
            // 2048 + 6 * 64 = 2432 bytes; every byte not written stays zero.
            var length = DataBegin + Slots * RecordSize;
            var bytes = new byte[length];
            var writer = new BinaryWriter(new MemoryStream(bytes));
            writer.Write(0xAA55AA55);
            writer.Write(Version);
            writer.Write((byte)2);
            writer.Write((byte)128);
            writer.Write((uint)RecordSize);
            writer.Write((uint)length);
            writer.Write((uint)DataBegin);
            // This write pointer sits at offset 20, the value SafetyLogTests overwrites to make
            // the area invalid.
            writer.Write((uint)(DataBegin + WriteSlot * RecordSize));
            writer.Write(0u);
            writer.Write((byte)1);
            // Session entries start at offset 32, each an id followed by DataBegin.
            writer.BaseStream.Position = 32;
            foreach (var id in SessionIds)
            {
                writer.Write(id);
                writer.Write((uint)DataBegin);
            }

            // 768 is the PLC status offset; fields are placed by the offsets of the PlcStatus
            // struct, with the session id and system state written straight after BoardTypeId.
            const int plcStatus = 2 * 128 + 512;
            writer.BaseStream.Position = plcStatus + (int)Marshal.OffsetOf(typeof(PlcStatus), nameof(PlcStatus.BoardTypeId));
            writer.Write(3u);
            writer.Write(SessionIds[0]);
            writer.Write((byte)SysState);
            writer.BaseStream.Position = plcStatus + (int)Marshal.OffsetOf(typeof(PlcStatus), nameof(PlcStatus.Version));
            writer.Write(Encoding.ASCII.GetBytes(PlcVersion));
            for (var slot = 0; slot < Slots; slot++)
            {
                if (_records[slot] != null) Array.Copy(_records[slot], 0, bytes, DataBegin + slot * RecordSize, _records[slot].Length);
            }

            return bytes;
        }
    }
}
