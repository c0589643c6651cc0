/*
 * Turns raw event words from a safety log into typed data objects, driven by XML event and enum
 * descriptions. The descriptions are read once and cached in static fields. They are then
 * validated and compiled into an assembly of generated struct types, one per event, module and
 * logger version. Parse matches an event code, module id and logger version to one of those types
 * and copies the data bytes into a new instance. Helpers resolve module names, the module id from
 * the IDENT record, localized descriptions and mnemonics.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using SafetyLog.Model.FileSystem;
using SafetyLog.Service.EventDataParcer.TypeDescription;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;
using SafetyLog.Service.ObjectCreator;

namespace SafetyLog.Service.EventDataParcer
{
    public static class DataParser
    {
        private static List<LogType> _logTypes;
        private static List<enumerator> _enumerators;
        /// <summary>
        /// Parsed lazily on first access and kept for the life of the process; the XML is not
        /// re-read if it changes.
        /// </summary>
        private static List<LogType> LogTypes => _logTypes ?? (_logTypes = SafetyDescriptionParser<LogType>.ParseXml(Constants.EventsDescriptionPath));
        private static IEnumerable<enumerator> Enumerators => _enumerators ?? (_enumerators = SafetyDescriptionParser<enumerator>.ParseXml(Constants.EnumsDescriptionPath));

        private static Assembly _typeDescriptionAssembly;
        /// <summary>
        /// Built only when the descriptions pass validation. A failed build throws and leaves the
        /// field null, so the next access validates and generates again.
        /// </summary>
        private static Assembly TypeDescriptionAssembly
        {
            get
            {
                if (_typeDescriptionAssembly != null)
                    return _typeDescriptionAssembly;
                if (LogTypes.Count != 0)
                {
                    string[] errors;
                    if (_typesIsValid(LogTypes, out errors))
                        _typeDescriptionAssembly = DataTypeGenerator.GenerateDataStruct(LogTypes, Enumerators);
                    else
                        throw new Exception(string.Join(Environment.NewLine, errors));
                }
                else
                    throw new Exception("Description not found");

                return _typeDescriptionAssembly;
            }
        }

        /// <summary>
        /// Checks event codes and names across all log types for duplicates, because generated type
        /// names and code lookups depend on both being unique. Two events with code 0x4001 give
        /// "Code 16385 (0x4001) multiple definitions in events A, B".
        /// </summary>
        private static bool _typesIsValid(IEnumerable<LogType> logTypes, out string[] errors)
        {
            var errorsList = new List<string>();
            bool isValid = true;
            var events = logTypes.SelectMany(x => x.events).ToArray();

            // codes
            var doubledCodes = events
                .GroupBy(x => x.code)
                .Where(group => group.Count() > 1)
                .ToArray();

            // names
            var doubledNames = events.GroupBy(x => x.name)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key)
                .ToArray();

            if (doubledCodes.Any())
            {
                isValid = false;
                errorsList.AddRange(doubledCodes
                    .Select(code => $"Code {code.Key} (0x{code.Key:X4}) multiple definitions in events {string.Join(", ", code.Select(x => x.name ?? "").ToArray())}"));
            }

            if (doubledNames.Any())
            {
                isValid = false;
                errorsList.AddRange(doubledNames
                    .Select(name => $"Event name {name} multiple definitions"));
            }

            errors = errorsList.ToArray();
            return isValid;
        }

        internal static Dictionary<long, string> GetModules()
        {
            // First throws if no enumerator is named moduleId, and ToDictionary throws if two
            // constants share a value.
            var modules = Enumerators.First(x => x.name == "moduleId").consts.Select(y => new KeyValuePair<long, string>(y.value, y.name)).ToDictionary(f => f.Key, k => k.Value);
            // Id 0 stands for an unrecognized module and matches the case Parse rejects; Add
            // throws if the description already defines value 0.
            modules.Add(0, "Unknown");
            return modules; 
        }

        /// <summary>
        /// Codes 0x4001 and 0x4002 bypass the descriptions. Every other code goes through module,
        /// then version, then generated-type lookup, and any lookup that fails returns an
        /// UndefinedData message in English and Russian.
        /// </summary>
        public static IDataField Parse(ushort code, long moduleId, string loggerVersion, IEnumerable<uint> data)
        {
            switch (code)
            {
                case 0x4001:
                case 0x4002:
                    var ioDataType = typeof(IoData);
                    // Pinning keeps the byte array from moving while PtrToStructure reads through
                    // its raw address; the handle is freed once the struct is copied.
                    var pIoData = GCHandle.Alloc(_toStructBytes(data, Marshal.SizeOf(ioDataType)), GCHandleType.Pinned);
                    var ioData = (IDataField)Marshal.PtrToStructure(pIoData.AddrOfPinnedObject(), ioDataType);
                    pIoData.Free();
                    return ioData;
            }

            if (moduleId == 0)
                return new UndefinedData("The module type is not automatically recognized", "Please specify module type manually",
                    "Тип модуля не распознан автоматически", "Пожалуйста, укажите тип модуля вручную");


            var logType = LogTypes.FirstOrDefault(x => x.events.Any(y => y.code == code));
            if (logType ==  null)
                return new UndefinedData("Data description for this event not found", "Please check the description files",
                    "Описание данных для данного события не найдено", "Пожалуйста, проверьте файлы описания");

            // An entry listing this exact module wins; otherwise an entry listing module -1 serves
            // as the wildcard.
            var moduleData = logType.modulesData
                .FirstOrDefault(logTypeModulesData => logTypeModulesData.module.Any(module => module.id == moduleId))
                    ?? logType.modulesData
                        .FirstOrDefault(logTypeModulesData => logTypeModulesData.module.Any(module => module.id == -1));

            // FirstOrDefault on long ids yields 0 when only the wildcard matched, so id becomes
            // moduleId on an exact match, "0" on a wildcard match, and null with no entry.
            var id = moduleData?.module.Select(module => module.id).FirstOrDefault(listedId => listedId == moduleId).ToString();
            // Each of these cases maps to the "any" segment of the generated type name, so module
            // -1 and wildcard entries share the same types.
            switch (id)
            {
                case "-1":
                case "0":
                case null:
                    id = Constants.AnyConst;
                    break;
            }

            if (moduleData == null)
                return new UndefinedData($"Description of this Event data for module id={moduleId} not found", "Please check the description files",
                    $"Описание данных данного события для модуля id={moduleId} не найдено", "Пожалуйста, проверьте файлы описания");

            // An entry without data elements yields null, not an UndefinedData.
            if (moduleData.data == null)
                return null;

            Type objectType;
            // An exact version match is preferred; otherwise an entry marked with the any-version
            // constant is used. For event IDENT, module 5 and version "2", the type sought is
            // IDENT_5_2.
            if (moduleData.data.All(logTypeData => logTypeData.loggerVersion != loggerVersion))
            {
                if (moduleData.data.All(logTypeData => logTypeData.loggerVersion != Constants.AnyConst))
                    return new UndefinedData("Data description for this Event version (v=" + loggerVersion + ") not found", "Please check the description files",
                        "Описание данных для данной версии события (v=" + loggerVersion + ") не найдено", "Пожалуйста, проверьте файлы описания");
                // First throws if the generated assembly holds no type with that name.
                objectType = TypeDescriptionAssembly.GetTypes().First(type => logType.events.Any(@event => $"{@event.name}_{id}_{Constants.AnyConst}" == type.Name));
            }
            else
                objectType = TypeDescriptionAssembly.GetTypes().First(type => logType.events.Any(@event => $"{@event.name}_{id}_{loggerVersion}" == type.Name));
            return ObjectCreator<IDataField>.Create(_toStructBytes(data, Marshal.SizeOf(objectType)), objectType);
        }

        /// <summary>
        /// Each uint becomes 4 bytes in platform byte order, cut to the struct size and zero-padded
        /// when short. Size 10 with two words gives 8 bytes plus two zero bytes.
        /// </summary>
        private static byte[] _toStructBytes(IEnumerable<uint> data, int size)
        {
            var bytes = data.SelectMany(BitConverter.GetBytes).Take(size).ToArray();
            if (bytes.Length < size)
                Array.Resize(ref bytes, size);
            return bytes;
        }

        public static uint GetModuleId(IEnumerable<DataRecord> records)
        {
            // The IDENT log type is the one whose first event is named IDENT, and that event's
            // code is used.
            var identLogType = LogTypes.FirstOrDefault(type => type.events.Select(e => e.name).FirstOrDefault() == "IDENT");
            var identEventId = identLogType?.events.Select(x => x.code).FirstOrDefault();
            if (identEventId==null) return 0;
            var record = records.FirstOrDefault(r => r.logType == identEventId);
            // A match is judged missing when its logType equals that of a default DataRecord.
            if (record.logType == new DataRecord().logType) return 0;
            // Module -1 selects the wildcard module entry, and version "0" falls back to the
            // any-version entry unless "0" is listed. The first field's value is taken as the
            // module id.
            return (uint)Parse((ushort)identEventId, -1, "0", record.data)[0].Value;
        }

        public static string GetEventDescription(ushort logType)
        {
            var logTypeEvent = LogTypes
                .SelectMany(lt => lt.events)
                .FirstOrDefault(x => x.code == logType) ?? new UndefinedEvent();

            // LCID 1049 is Russian. Other UI cultures get the English text, and Russian falls back
            // to English when no Russian text exists; unknown codes use UndefinedEvent.
            return !CultureInfo.CurrentUICulture.Equals(CultureInfo.GetCultureInfo(1049))
                ? logTypeEvent.descen
                : logTypeEvent.descru ?? logTypeEvent.descen;
        }

        public static string GetMnemonics(ushort logType)
        {
            var logTypeEvent = LogTypes
                .SelectMany(lt => lt.events)
                .FirstOrDefault(x => x.code == logType);

            // An unknown code yields an empty string rather than null.
            return logTypeEvent?.name ?? string.Empty;
        }
    }
}
