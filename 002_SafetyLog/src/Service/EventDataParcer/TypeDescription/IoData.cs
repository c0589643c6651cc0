/*
 * Decodes a changed-channels payload of sixteen inline byte pairs, each holding a channel number
 * and a value. It shows them in property grids and also lists them as key/value entries through
 * IDataField.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;

namespace SafetyLog.Service.EventDataParcer.TypeDescription
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public readonly struct ChannelData
    {
        private readonly byte _chNumber;
        private readonly byte _chValue;

        [DisplayName("Номер канала")] public byte ChannelNumber => _chNumber;

        [DisplayName("Значение канала")] public byte ChannelValue => _chValue;

        public override string ToString()
        {
            return $"#{ChannelNumber}: {ChannelValue}";
        }
    }


    [TypeConverter(typeof(ExpandableObjectConverter))]
    public readonly struct IoData : IDataField
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        private readonly ChannelData[] _chData;

        [DisplayName("Данные измененных каналов")]
        [TypeConverter(typeof(ArrayCountConverter))]
        public ChannelData[] ChannelsData => _chData.Where((chData, index) =>
            index == 0 || chData.ChannelNumber != 0 | chData.ChannelValue != 0).ToArray();

        /// <summary>
        /// Length and the indexer refilter on every call, so index n is the n-th kept pair, not the
        /// n-th raw slot.
        /// </summary>
        [Browsable(false)] public int Length => ChannelsData.Length;

        public DictionaryEntry this[int index] => new(ChannelsData[index].ChannelNumber.ToString(),
            ChannelsData[index].ChannelValue.ToString());
    }
}
