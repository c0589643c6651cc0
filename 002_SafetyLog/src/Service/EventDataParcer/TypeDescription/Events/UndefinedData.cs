/*
 * Payload field that holds fixed English and Russian key/value strings and exposes them as a
 * one-entry list. The language is chosen on each read from the current UI culture.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace SafetyLog.Service.EventDataParcer.TypeDescription.Events
{
    public class UndefinedData : IDataField
    {
        private readonly string _keyEn = string.Empty;
        private readonly string _keyRu = string.Empty;
        private readonly string _dataEn = string.Empty;
        private readonly string _dataRu = string.Empty;
        /// <summary>
        /// With no arguments, every key and value stays an empty string.
        /// </summary>
        public UndefinedData() { }
        public UndefinedData(string keyEn, string dataEn, string keyRu, string dataRu)
        {
            _keyEn = keyEn;
            _dataEn = dataEn;
            _keyRu = keyRu;
            _dataRu = dataRu;
        }


        public string ErrorKey => Key;
        public string ErrorValue => Value;

        /// <summary>
        /// Only the culture with LCID 1049, ru-RU, selects the Russian strings; any other culture,
        /// including neutral ru, gives English.
        /// </summary>
        private static bool IsRussian => Equals(CultureInfo.CurrentUICulture, new CultureInfo(1049));
        
        private string Key => IsRussian ? _keyRu : _keyEn;
        private string Value => IsRussian ? _dataRu : _dataEn;

        [Browsable(false)] public int Length => 1;

        /// <summary>
        /// The index is ignored, so every position returns the same pair, matching Length 1.
        /// </summary>
        [Browsable(false)]
        public DictionaryEntry this[int index] => new()
        {
            Key = Key,
            Value = Value
        };
    }
}
