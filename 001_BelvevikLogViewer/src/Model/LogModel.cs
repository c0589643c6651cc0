using Belvevik.LogViewer.Model.Query;
using Belvevik.LogViewer.Model.Base;
using Belvevik.LogViewer.Model.Event;
using Belvevik.LogViewer.Services;
using Belvevik.LogViewer.Properties;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using Belvevik.LogViewer.View;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Belvevik.LogViewer.Model
{
    /// <summary>
    ///   Описывающий модель журнала событий.
    /// </summary>
    public class LogModel : LogDisposable, IXmlSerializable
    {
        /// <summary>
        ///   Сравнение <see cref="LogFile">объектов журналов событий</see>
        /// </summary>
        /// <param name="x">
        ///   Проверяемый объект.
        /// </param>
        /// <param name="y">
        ///   Проверочный объект.
        /// </param>
        /// <returns>
        ///  Индикатор сравнения объектов.
        /// </returns>
        static readonly Comparison<LogFile> CmpParsedFiles = (x, y) =>
        {
            // Files are ordered first by their shifted start time, so a per-controller time offset
            // moves a whole file earlier or later in the merge order.
            var result = DateTime.Compare(
                ((LogPlc)x.Owner).Offset.UpdateDate(x.MinDate),
                ((LogPlc)y.Owner).Offset.UpdateDate(y.MinDate));

            // Ties on shifted start fall through to ordinal name and then path; the first non-zero
            // comparison result is returned as is.
            if (result != 0
                || ((result = string.CompareOrdinal(
                    x.FilePath.Name,
                    y.FilePath.Name)) != 0)
                || ((result = string.CompareOrdinal(
                    x.FilePath.Path,
                    y.FilePath.Path)) != 0))
            {
                return result;
            }

            // On equal start, name and path, a file whose path carries a date value sorts before
            // one without it (0 versus 1).
            var xDateRank = x.FilePath.ExistValue(LogPath.PathType.Date) ? 0 : 1;
            var yDateRank = y.FilePath.ExistValue(LogPath.PathType.Date) ? 0 : 1;
            result = xDateRank - yDateRank;

            if (result == 0)
            {
                // The extra path part is the last tie-breaker, so files differing only there still
                // get a stable ordinal order.
                result = string.CompareOrdinal(
                  x.FilePath.Extra,
                  y.FilePath.Extra);
            }
            return result;
        };

        /// <summary>
        ///   Корневой объект наблюдения.
        /// </summary>
        internal readonly LogBook RootBook;

        /// <summary>
        ///   Перечень
        ///   <see cref="LogPlc">объектов ПЛК</see>
        /// </summary>
        public readonly List<LogPlc> Plcs = new List<LogPlc>();

        /// <summary>
        ///   Перечень
        ///   <see cref="LogFile">объектов журналов событий</see>
        /// </summary>
        public readonly List<LogFile> ParsedFiles = new List<LogFile>();

        /// <summary>
        ///   Запросы модели журнала событий.
        /// </summary>
        internal readonly LogQueries Queries;

        /// <summary>
        ///   Путь к журналу событий.
        /// </summary>
        readonly LogPath _path = new LogPath(string.Empty);

        /// <summary>
        ///   Признак использования формата журнала событий
        ///   <see href="https://ru.wikipedia.org/wiki/Syslog">на базе Syslog</see>
        /// </summary>
        bool _useSyslog;

        /// <summary>
        ///   Имя модели журнала событий.
        /// </summary>
        string _name;

        /// <summary>
        ///  Сдвиг времени для событий.
        /// </summary>
        DateTime _basePoint;

        /// <summary>
        ///  Перечень изменённых журналов событий.
        /// </summary>
        readonly List<LogFile>[] _changedFiles = new List<LogFile>[2];

        /// <summary>
        ///  Перечень изменённых запросов событий.
        /// </summary>
        readonly List<LogQuery>[] _changedQueries = new List<LogQuery>[2];

        /// <summary>
        /// Множество уникальных строк локального журнала событий.
        /// </summary>
        HashSet<string> _stringsHash;

        /// <summary>
        /// Массив уникальных строк локального журнала событий.
        /// </summary>
        string[] _strings;

        /// <summary>
        ///   Перечень событий локального журнала событий.
        /// </summary>
        readonly LogEventsDescription _indexedEvents = new LogEventsDescription();

        /// <summary>
        /// Инициализация нового экземпляра класса <see cref="LogModel" />
        /// </summary>
        internal LogModel()
            : base(null)
        {
            RootBook = new LogBook(this);
            Queries = new LogQueries(this);
        }

        /// <summary>
        /// Имя модели журнала событий.
        /// </summary>
        public string Name
        {
            // A blank stored name shows the resource default, so the getter never returns null or
            // whitespace.
            get => !string.IsNullOrWhiteSpace(_name) ? _name : Resources.LP_Sources;
            internal set
            {
                // Setting the default resource text or a blank value stores null, keeping the
                // "unnamed" state in one form and out of the XML as a real name.
                if (string.IsNullOrWhiteSpace(value)
                    || value == Resources.LP_Sources)
                {
                    value = null;
                }
                // No notification when nothing changes; both sides have already been normalized to
                // null.
                if (value == _name)
                {
                    return;
                }

                var oldValue = _name;
                _name = value;
                NotifyPropertyChange(nameof(Name), PropertyChangeAction.Change, oldValue);
            }
        }

        /// <summary>
        ///   Путь к журналу событий.
        /// </summary>
        public string Path
        {
            get => _path.FullPath;
            set
            {
                var oldValue = _path.FullPath;
                // The change event is raised only when the path object reports a real change,
                // carrying the previous full path.
                if (_path.SetPathValue(LogPath.PathType.FullPath, value))
                {
                    NotifyPropertyChange(
                        nameof(Path),
                        PropertyChangeAction.Change,
                        oldValue);
                }
            }
        }

        /// <summary>
        ///   Признак использования формата журнала событий
        ///   <see href="https://ru.wikipedia.org/wiki/Syslog">на базе Syslog</see>
        /// </summary>
        public bool Syslog
        {
            get => _useSyslog;
            set
            {
                if (value == _useSyslog)
                {
                    return;
                }

                _useSyslog = value;
                // For a bool, the old value is always the negation of the new one, so !value is
                // passed as the previous value.
                NotifyPropertyChange(
                    nameof(Syslog),
                    PropertyChangeAction.Change,
                    !value);
            }
        }

        /// <summary>
        ///   Опорная точка сдвига времени.
        /// </summary>
        /// <remarks>
        ///   Если свойство не установлено, возвращается
        ///   <see cref="DateTime.MinValue">минимальная дата</see>
        ///   или первое время события журнала событий.
        /// </remarks>
        public DateTime BasePoint
        {
            get
            {
                // Zero ticks means "not set" (DateTime.MinValue has zero ticks); the base point
                // then falls back to the first event's shifted time, or MinValue when there are no
                // events.
                if (_basePoint.Ticks == 0)
                {
                    if (!ExistsEvents)
                    {
                        return DateTime.MinValue;
                    }

                    // Reading Events here can trigger a reindex if the event list is empty.
                    return Events.Events[0].DateWithOffset;
                }
                return _basePoint;
            }
            set
            {
                var old = _basePoint;
                _basePoint = value;
                NotifyPropertyChange(nameof(BasePoint), PropertyChangeAction.Change, old);
            }
        }

        /// <summary>
        ///   Признак существования событий в журнале событий
        /// </summary>
        public bool ExistsEvents
        {
            // A null event array counts as no events.
            get => (_indexedEvents.Events?.Length ?? 0) > 0;
        }

        /// <summary>
        ///   Перечень
        ///   <see cref="LogEvent">событий журнала событий</see>
        /// </summary>
        public LogEventsDescription Events
        {
            get
            {
                // The event list is built lazily on first read after it was cleared; the full
                // collection afterwards releases the large merge buffers.
                if (!_indexedEvents.Empty)
                {
                    return _indexedEvents;
                }

                _reindexEvents();
                GC.Collect();

                return _indexedEvents;
            }
        }

        /// <summary>
        ///   Количество журнала событий.
        /// </summary>
        internal int CountAllFiles
        {
            get => Plcs.Sum((plc) => plc.Files.Count);
        }

        /// <summary>
        ///   Количество количество событий журнала событий.
        /// </summary>
        internal int CountParsedEvents
        {
            get => Plcs.Sum((plc) => plc.ParsedEventsCount);
        }

        /// <summary>
        ///   Количество выделенных событий журнала событий.
        /// </summary>
        internal int CountSelectedEvents
        {
            get => Plcs.Sum((plc) => plc.SelectedEventsCount);
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // The name setter normalizes a missing attribute to null, so an absent name reads back
            // as the default.
            Name = reader.GetAttribute(Resources.XmlAttributeName);
            _path.FullPath = reader.GetAttribute(Resources.XmlAttributePath);
            // A missing or malformed Syslog attribute turns into false, not an error.
            if (!bool.TryParse(
                reader.GetAttribute(Resources.XmlAttributeSyslog),
                out _useSyslog))
            {
                _useSyslog = false;
            }

            // The base time must match the configured date format exactly; anything else falls
            // back to MinValue, which the getter treats as "not set".
            if (!DateTime.TryParseExact(
                reader.GetAttribute(Resources.XmlAttributeBaseTime),
                Settings.Default.FormatDate,
                null,
                DateTimeStyles.None,
                out _basePoint))
            {
                _basePoint = DateTime.MinValue;
            }

            // IsEmptyElement must be read before Read() moves past the start tag; an empty element
            // has no children and no end tag to consume.
            var empty = reader.IsEmptyElement;
            reader.Read();

            if (empty)
            {
                return;
            }

            // Чтение вложенных объектов до закрывающего тэга
            while (!reader.EOF
                   && reader.NodeType == XmlNodeType.Element)
            {
                switch (reader.Name)
                {
                    case "LogBook":
                        RootBook.ReadXml(reader);
                        break;

                    case "Queries":
                        Queries.ReadXml(reader);
                        break;

                    case "Plcs":
                        Plcs.ReadXml(reader, () => new LogPlc(this, string.Empty));
                        break;

                    // Columns are read into a temporary list and then replace the shared column
                    // set as a whole.
                    case "Columns":
                        var blank = new List<ColumnData>();
                        blank.ReadXml(reader, () => new ColumnData());
                        Helper.Columns = blank.ToArray();
                        break;

                    default:
                        reader.Read();
                        break;
                }
            }

            // Закрывающий тэг объекта
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.Read();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Attribute order matches what ReadXml expects; the raw _name is written so a default
            // name is saved as an empty value.
            writer.WriteAttributeString(Resources.XmlAttributeName, _name);
            writer.WriteAttributeString(Resources.XmlAttributePath, _path.FullPath);
            writer.WriteAttributeString(Resources.XmlAttributeSyslog, _useSyslog.ToString());
            writer.WriteAttributeString(
                Resources.XmlAttributeBaseTime,
                _basePoint.ToString(Settings.Default.FormatDate));

            writer.WriteStartElement("Plcs");
            Plcs.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("LogBook");
            RootBook.WriteXml(writer);
            writer.WriteEndElement();
            // The shared columns are refreshed after the book is written and before the columns
            // are saved below.
            Helper.UpdateTabColumns();

            writer.WriteStartElement("Queries");
            Queries.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Columns");
            new List<ColumnData>(Helper.Columns).WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Update query columns after user change language of UI
        /// </summary>
        internal void UpdateLanguage()
        {
            Queries.UpdateTextColumns();
        }

        /// <summary>
        ///   Поиск
        ///   <see cref="LogPlc">объектов ПЛК</see>
        ///   по значению
        ///   <see cref="LogPath">полного пути</see>
        /// </summary>
        /// <param name="fullPath">
        ///   <see cref="LogPath">Полного пути</see>
        /// </param>
        /// <returns>
        ///   Перечень
        ///   <see cref="LogPlc">объектов ПЛК</see>
        /// </returns>
        internal List<LogPlc> FindPlcByPath(string fullPath)
        {
            // A match is any prefix relation in either direction, so a path inside an existing
            // source, or one containing it, counts as a duplicate. The comparison is
            // culture-sensitive and case-sensitive.
            return Plcs.Where(
                (plc) => plc.LogPath.FullPath.StartsWith(fullPath)
                    || fullPath.StartsWith(plc.LogPath.FullPath))
                .ToList();
        }

        /// <summary>
        ///   Добавление нового
        ///   <see cref="LogPlc">объекта ПЛК</see>
        ///   по значению
        ///   <see cref="LogPath">полного пути</see>
        /// </summary>
        /// <param name="fullPath">
        ///   <see cref="LogPath">Полный путь</see>
        /// </param>
        /// <param name="index">
        ///   Индекс нового <see cref="LogPlc">объекта ПЛК</see>
        /// </param>
        internal void AddPlc(string fullPath, int index)
        {
            var found = FindPlcByPath(fullPath);
            // Paths that overlap an existing source are ignored without an error.
            if (found.Count != 0)
            {
                return;
            }

            var addPlc = new LogPlc(this, fullPath);
            // A negative index appends to the end of the list.
            if (index < 0)
            {
                index = Plcs.Count;
            }

            Plcs.Insert(index, addPlc);
            NotifyPropertyChange(nameof(Plcs), PropertyChangeAction.AddNew, addPlc);
            // Files are refreshed after the add notification, so listeners already know the new
            // controller when its files show up.
            addPlc.RefreshFiles();
        }

        /// <summary>
        ///   Удаление
        ///   <see cref="LogPlc">объекта ПЛК</see>
        /// </summary>
        /// <param name="plc">
        ///   Удаляемый <see cref="LogPlc">объект ПЛК</see>
        /// </param>
        internal void RemovePlc(LogPlc plc)
        {
            int index = Plcs.IndexOf(plc);
            if (index < 0)
            {
                return;
            }

            Plcs.RemoveAt(index);
            NotifyPropertyChange(nameof(Plcs), PropertyChangeAction.Remove, plc);
        }

        /// <summary>
        ///   Загрузка модели журналов событий.
        /// </summary>
        public void Load()
        {
            // The book and the controller list are disposed and cleared before fresh default
            // settings are created and the add notifications are raised.
            RootBook.Dispose();

            _clearList(nameof(Plcs), Plcs);
            var settings = Settings.Default;

            if (settings.Model == null)
            {
                settings.Model = new LogModelHelper();
            }

            // A null item in the add notification stands for the whole list rather than one
            // controller.
            NotifyPropertyChange(nameof(Plcs), PropertyChangeAction.AddNew, null);
            NotifyPropertyChange(nameof(RootBook), PropertyChangeAction.AddNew, RootBook);
            NotifyPropertyChange(nameof(Queries), PropertyChangeAction.AddNew, Queries);

            foreach (LogPlc plc in Plcs)
            {
                plc.RefreshFiles();
            }
        }

        /// <summary>
        ///    Освобождение ресурсов, используемых объектом модели журнала событий
        /// </summary>
        public override void Dispose()
        {
            _clearList(nameof(Plcs), Plcs);

            base.Dispose();
        }

        /// <summary>
        ///   Освобождение и очистка перечня объектов
        ///   с уведомлением об изменении свойства.
        /// </summary>
        /// <param name="propertyName">
        ///   Имя изменяемого свойства.
        /// </param>
        /// <param name="list">
        ///   Очищаемый перечень объектов.
        /// </param>
        private void _clearList<T>(string propertyName, ICollection<T> list)
            where T : LogDisposable
        {
            // An empty list raises no remove notification.
            if (list.Count <= 0)
            {
                return;
            }

            foreach (var item in list)
            {
                item.Dispose();
            }

            // Items are disposed before the list is cleared and listeners are told.
            list.Clear();
            NotifyPropertyChange(propertyName, PropertyChangeAction.Remove, null);
        }

        /// <summary>
        ///    Индексирование журналов событий.
        /// </summary>
        /// <param name="file">
        ///    Искомый <see cref="LogFile">журнал событий</see>.
        /// </param>
        /// <returns>
        ///   Положительное значение: индекс объекта <paramref name="file" /> в текущем объекте.
        ///   Отрицательное значение: логическое дополнение расположения объекта <paramref name="file" />.
        /// </returns>
        int _indexParsedFile(LogFile file)
        {
            // This comparer (name, then full path) must stay the same order ParsedFiles is kept
            // in; it differs from CmpParsedFiles, which is used only for merging.
            return ParsedFiles.BinarySearch(
                file,
                (x, y) =>
                {
                    var result = string.CompareOrdinal(
                        x.FilePath.Name,
                        y.FilePath.Name);
                    if (result == 0)
                    {
                        result = string.CompareOrdinal(
                            x.FilePath.FullPath,
                            y.FilePath.FullPath);
                    }
                    return result;
                }
            );
        }

        /// <summary>
        /// Обработка выбора парсинга журнала.
        /// </summary>
        /// <param name="book">
        /// Текущий <see cref="LogBook">объект наблюдения</see>,
        /// которому принадлежит выбираемый <see cref="LogFile">журнал событий</see>.
        /// </param>
        /// <param name="file">
        /// Обрабатываемый
        /// <see cref="LogFile">
        /// журнал событий</see>
        /// </param>
        /// <param name="check">
        /// Индикатор выбора объекта.
        /// </param>
        /// <returns>
        /// Признак перерасчёта событий журнала событий.
        /// </returns>
        internal bool SelectParseFile(LogBook book, LogFile file, bool check)
        {
            // Unchecking always reports false; recount is true only when a file was accepted for
            // parsing.
            var recount = false;
            if (check)
            {
                recount = _addParsedFile(book, file);
            }
            else
            {
                RemoveParsedFile(book, file);
            }

            return recount;
        }

        /// <summary>
        ///   Поиск
        ///   <see cref="LogPlc">объекта ПЛК</see>
        /// </summary>
        /// <param name="name">
        ///   Имя объекта.
        /// </param>
        /// <returns>
        ///   Искомый
        ///   <see cref="LogPlc">объект ПЛК</see>
        /// </returns>
        internal LogPlc FindPlcByName(string name)
        {
            return Plcs.FirstOrDefault((plc) => plc.Name == name);
        }

        /// <summary>
        /// Добавление объекта
        /// <see cref="LogFile">
        /// журнала событий</see>
        /// в перечень изменённых объектов журналов событий.
        /// </summary>
        /// <param name="state">
        ///   Индикатор типа изменения объекта.
        /// </param>
        /// <param name="file">
        ///  Добавляемый
        ///  <see cref="LogFile">журнал событий</see>
        /// </param>
        public void AddChangedFile(int state, LogFile file)
        {
            // State 0 collects added files and state 1 removed ones. The list is created on first
            // use, so a null slot means "no changes of this kind".
            var lstFiles = _changedFiles[state];
            if (lstFiles == null)
            {
                lstFiles = new List<LogFile>();
                _changedFiles[state] = lstFiles;
            }
            _changedFiles[state].Add(file);
        }

        /// <summary>
        ///   Возвращает код изменения
        ///   <see cref="LogFile">объектов журналов событий</see>
        /// </summary>
        /// <returns>
        ///   Код изменения объектов
        ///   <see cref="LogFile">журналов событий</see>
        /// </returns>
        private int _stateChangedFile()
        {
            int result = 0;
            for (int i = 0; i < _changedFiles.Length; i++)
            {
                // Bit i is set when slot i has changes. For example, adds alone give 1, removes
                // alone give 2, and both give 3.
                result |= (_changedFiles[i] == null ? 0 : 1) << i;
            }

            return result;
        }

        /// <summary>
        ///  Очистка перечня изменённых
        ///  <see cref="LogFile">объектов журналов событий</see>
        /// </summary>
        private void _clearChangedFile()
        {
            for (int i = 0; i < _changedFiles.Length; i++)
            {
                if (_changedFiles[i] == null)
                {
                    continue;
                }

                _changedFiles[i].Clear();
                // Slots go back to null, not just empty, because null is what the state code
                // tests.
                _changedFiles[i] = null;
            }
        }

        /// <summary>
        /// Добавление объекта
        /// <see cref="LogQuery">запроса</see>
        /// в перечень изменённых объектов запросов.
        /// </summary>
        /// <param name="state">
        ///   Индикатор типа изменения объекта.
        /// </param>
        /// <param name="query">
        /// <see cref="LogQuery">Запрос</see>,
        /// который надо добавить в перечень изменённых объектов запросов.
        /// </param>
        public void AddChangedQuery(int state, LogQuery query)
        {
            // Same slot rule as for files: state 0 means queries to refilter, state 1 the other
            // kind of change, and a null slot means nothing pending.
            var lstQuery = _changedQueries[state];
            if (lstQuery == null)
            {
                lstQuery = new List<LogQuery>();
                _changedQueries[state] = lstQuery;
            }

            _changedQueries[state].Add(query);
        }

        /// <summary>
        ///   Возвращает код изменения
        ///   <see cref="LogQuery">объектов запросов</see>
        /// </summary>
        /// <returns>
        ///   Код изменения объектов
        ///   <see cref="LogQuery">запросов</see>
        /// </returns>
        private int _stateChangedQuery()
        {
            int result = 0;
            for (int i = 0; i < _changedQueries.Length; i++)
            {
                result |= (_changedQueries[i] == null ? 0 : 1) << i;
            }

            return result;
        }

        /// <summary>
        ///  Очистка перечня изменённых
        ///  <see cref="LogQuery">объектов запросов</see>
        /// </summary>
        private void _clearChangedQuery()
        {
            for (int i = 0; i < _changedQueries.Length; i++)
            {
                if (_changedQueries[i] == null)
                {
                    continue;
                }

                _changedQueries[i].Clear();
                _changedQueries[i] = null;
            }
        }

        /// <summary>
        ///   Добавление асинхронному
        ///   <see cref="BackgroundWorker">сборщику</see>
        ///   нового
        ///   <see cref="LogFile">объекта журнала событий</see>
        /// </summary>
        /// <param name="book">
        ///   Текущий <see cref="LogBook">объект наблюдения</see>,
        ///   которому принадлежит добавляемый
        ///   <see cref="LogFile">журнал событий</see>
        /// </param>
        /// <param name="file">
        ///   Добавляемый <see cref="LogFile">журнал событий</see>
        /// </param>
        /// <returns>
        ///   Признак перерасчёта событий журнала событий.
        /// </returns>
        bool _addParsedFile(LogBook book, LogFile file)
        {
            // A file already read and found not to be a log is rejected and triggers no recount.
            if (file.IsRead &&
                !file.IsLog)
            {
                return false;
            }

            int index = _indexParsedFile(file);
            // A negative search result is the bitwise complement of the insert position, which
            // keeps ParsedFiles sorted. Only a file not seen before is queued as added.
            if (index < 0)
            {
                index = ~index;
                ParsedFiles.Insert(index, file);
                AddChangedFile(0, file);
            }

            // An already present file just gains another owning book, so one file can be shared by
            // several books.
            ParsedFiles[index].AddBook(book);

            return true;
        }

        /// <summary>
        ///   Удаление
        ///   <see cref="LogFile">объекта журнала событий</see>
        /// </summary>
        /// <param name="book">
        ///   <see cref="LogBook">Объект наблюдения</see>,
        ///   которому принадлежит добавляемый журнал событий.
        /// </param>
        /// <param name="file">
        ///   Удаляемый <see cref="LogFile">журнал событий</see>
        /// </param>
        internal void RemoveParsedFile(
            LogBook book,
            LogFile file)
        {
            int index = _indexParsedFile(file);
            // With a book given, the file stays while other books still own it or while that book
            // did not own it. A null book removes the file outright.
            if (index < 0
                || (book != null
                && (!file.RemoveBook(book) || file.Books.Count > 0)))
            {
                return;
            }

            if (book == null)
            {
                file.RemoveBooks();
            }

            ParsedFiles.RemoveAt(index);
            // Only files that were already parsed need their events dropped, so only those are
            // queued as removed.
            if (file.IsParsed)
            {
                AddChangedFile(1, file);
            }
        }

        /// <summary>
        ///   Дополнительная обработка после завершения
        ///   <see cref="BackgroundWorker">сборщика</see>
        ///   журналов событий.
        /// </summary>
        private void _performChangedFiles()
        {
            try
            {
                int code = 0;
                if (_changedFiles[0] != null)
                {
                    var tasks = new List<Task>();
                    Helper.ProgressStart(
                        ProgressBarStyle.Continuous,
                        0,
                        Resources.LP_ParseEvents,
                        true,
                        100);

                    // Files are sorted with the merge comparer so parsing starts in timeline
                    // order.
                    _changedFiles[0].Sort(CmpParsedFiles);
                    // Pass 0 only adds file sizes to the progress maximum; pass 1 starts the
                    // parses. Both passes need the same file list.
                    for (int i = 0; i < 2; i++)
                    {
                        // Обход новых журналов событий
                        foreach (var file in _changedFiles[0])
                        {
                            // Подготовка событий журналов событий
                            if (file.IsParsed)
                            {
                                // An already parsed file still forces a reindex, since it may now
                                // belong to new books.
                                code = 1;
                                continue;
                            }

                            if (i == 0)
                            {
                                // Добавление длины журнала событий к траспаренту
                                _ = Helper.ProgressIncMaximum((int)new FileInfo(file.FilePath.FullPath).Length);
                                continue;
                            }

                            // Удаление повторяющихся строк локального журнала событий
                            if (_stringsHash == null)
                            {
                                // Parsing interns strings through GetString, so the shared set
                                // must exist, seeded with the strings kept so far, before any
                                // parse task starts.
                                _stringsHash = _strings?.Length > 0
                                    ? new HashSet<string>(_strings)
                                    : new HashSet<string>();

                                _strings = null;
                            }

                            tasks.Add(Task.Run(file.Parse));
                        }
                    }

                    if (tasks.Count > 0)
                    {
                        code = 1;
                        var todo = tasks.ToArray();
                        tasks.Clear();

                        Task.WaitAll(todo);

                        // Once all parses finish, the set is frozen into an array; GetString must
                        // not be called again until the set is rebuilt.
                        _strings = _stringsHash.ToArray();
                        _stringsHash = null;
                    }
                }

                if (_changedFiles[1] != null)
                {
                    code |= 2;
                }

                // The change lists are cleared before reindexing, and a removal alone (code 2) is
                // enough to trigger a rebuild.
                _clearChangedFile();
                if (code != 0)
                {
                    Helper.ProgressStart(
                        ProgressBarStyle.Continuous,
                        0,
                        Resources.LP_UpdateEvents,
                        true,
                        100);

                    _reindexEvents();

                    NotifyPropertyChange(
                        nameof(Events),
                        PropertyChangeAction.Change,
                        _indexedEvents);
                }

                if (!RootBook.ExistsFiles)
                {
                    _clearMessages();
                }
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex);
            }

            // The parsed-file check runs as the progress-stop callback, so it runs even after an
            // exception.
            Helper.ProgressStop(_ => _checkParsedFiles(), null);
        }

        /// <summary>
        /// Добавление локального события
        /// </summary>
        /// <param name="msg">
        /// Текст локального события.
        /// </param>
        /// <returns>
        /// Объект добавления локального события.
        /// </returns>
        internal string GetString(string msg)
        {
            // The lookup and the Add both run under the lock, as the set is shared by the tasks
            // that parse files; if another task added the text first, that task's instance is
            // returned so equal texts share one object.
            lock (_stringsHash)
            {
                if (!_stringsHash.TryGetValue(msg, out var result))
                {
                    _stringsHash.Add(result = msg);
                }

                return result;
            }
        }

        /// <summary>
        ///   Очистка локальных событий журналов событий
        /// </summary>
        private void _clearMessages()
        {
            _strings = null;
            GC.Collect();
        }

        /// <summary>
        /// Проверка отсутствия событий журналов событий
        /// </summary>
        private void _checkParsedFiles()
        {
            // The loop walks backwards because RemoveParsedFile and RemoveFile can shrink
            // ParsedFiles during it.
            for (int i = ParsedFiles.Count - 1; i >= 0; i--)
            {
                var file = ParsedFiles[i];
                if (file.IsParsed)
                {
                    continue;
                }

                // A read non-log file is detached from every book. Other unparsed files, such as
                // failed or canceled ones, are dropped from the list.
                if (file.IsRead &&
                    !file.IsLog)
                {
                    for (int j = file.Books.Count - 1; j >= 0; j--)
                    {
                        file.Books[j].RemoveFile(file);
                    }
                }
                else
                {
                    RemoveParsedFile(null, file);
                }
            }
        }

        /// <summary>
        ///   Очистка перечня событий
        ///   <see cref="LogEvent">журнала событий</see>
        /// </summary>
        internal void ClearEvents()
        {
            _indexedEvents.Clear();
        }

        /// <summary>
        ///   Перемещение объекта
        ///   <see cref="LogPlc">ПЛК</see>.
        /// </summary>
        /// <param name="from">
        ///   Индекс объекта
        ///   <see cref="LogPlc">ПЛК</see>,
        ///   который надо перенести.
        /// </param>
        /// <param name="to">
        ///   Индекс объекта
        ///   <see cref="LogPlc">ПЛК</see>,
        ///   куда надо перенести перемещаемый объект.
        /// </param>
        internal void MovePlc(int from, int to)
        {
            // to is an index into the list after removal, so moving down shifts the target by one.
            LogPlc plc = Plcs[from];
            Plcs.RemoveAt(from);
            Plcs.Insert(to, plc);
        }

        /// <summary>
        /// Переиндексация перечня событий
        /// <see cref="LogEvent">журналов событий</see>
        /// </summary>
        private void _reindexEvents()
        {
            var count = 0;
            var plcs = new HashSet<LogPlc>();
            var books = new HashSet<LogBook>();
            var files = new List<LogFile>(ParsedFiles);

            // The loop runs in reverse so files that are not parsed can be removed in place. Event
            // key dates are refreshed here, so offset changes apply before the merge.
            for (int i = files.Count - 1; i >= 0; i--)
            {
                var file = files[i];
                if (!file.IsParsed)
                {
                    files.RemoveAt(i);
                    continue;
                }

                file.UpdateEventsKeyDate();
                count += file.Events.Length;

                plcs.Add(file.Plc);
                file.CopyBooks(books);
            }

            if (count == 0)
            {
                // With no events the description is reset to nulls, and the queries are still told
                // about it.
                _indexedEvents.Initialize(null, null, null, null);
                Queries.UpdateEvents();

                return;
            }

            Helper.ProgressIncMaximum(count);

            // Two buffers of the final size take turns: each pass merges the previous result with
            // one more file into the other buffer.
            var eventsSource = new LogEvent[count];
            var eventsTarget = new LogEvent[count];
            count = 0;

            files.Sort(CmpParsedFiles);

            foreach (var file in files)
            {
                (eventsSource, eventsTarget) = (eventsTarget, eventsSource);

                // Объединение событий журнала событий
                LogEventHelper.MergeEvt(eventsTarget, eventsSource, count, file.Events);
                // count becomes whatever the progress helper returns, which is expected to be the
                // number of events merged so far.
                count += Helper.ProgressIncValue(file.Events.Length);

                if (Helper.ProgressCanceled)
                {
                    // When canceled, only the merged prefix is kept, so Index values and the
                    // description cover partial data.
                    if (eventsTarget.Length > count)
                    {
                        Array.Resize(ref eventsTarget, count);
                    }
                    break;
                }
            }

            for (int i = 0; i < eventsTarget.Length; i++)
            {
                eventsTarget[i].Index = i;
            }

            _indexedEvents.Initialize(eventsTarget, plcs.ToArray(), files.ToArray(), books.ToArray());
            Queries.UpdateEvents();
        }

        /// <summary>
        ///  Обновление событий и запросов событий после выбора объектов наблюдения.
        /// </summary>
        public void UpdateEvents()
        {
            // Pending work goes to a background task, files before queries, because query
            // filtering reads the reindexed events.
            if ((_stateChangedFile() != 0)
                || (_stateChangedQuery() != 0))
            {
                Task.Run(() =>
                {
                    if (_stateChangedFile() != 0)
                    {
                        _performChangedFiles();
                    }

                    if (_stateChangedQuery() != 0)
                    {
                        _performChangedQueries();
                    }

                    GC.Collect();
                });

                return;
            }

            if (!RootBook.ExistsFiles)
            {
                _clearMessages();
            }

            GC.Collect();
        }

        /// <summary>
        ///   Дополнительная обработка после завершения
        ///   обработки событий журналов событий
        ///   по запросам.
        /// </summary>
        private void _performChangedQueries()
        {
            int code = 0;
            try
            {
                if (_changedQueries[0] != null)
                {
                    Helper.ProgressStart(
                        ProgressBarStyle.Continuous,
                        0,
                        Resources.LP_UpdateQueries,
                        true,
                        100);

                    var tasks = _changedQueries[0]
                        .Select((query) => Task.Run(query.Filtering))
                        .ToList();

                    if (tasks.Count > 0)
                    {
                        code = 1;
                        var todo = tasks.ToArray();
                        tasks.Clear();

                        Task.WaitAll(todo);
                    }
                }

                if (_changedQueries[1] != null)
                {
                    code |= 2;
                }

                _clearChangedQuery();
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex);
            }
            Helper.ProgressStop(
                (x) =>
                {
                    // Queries are notified only when something was refiltered or changed; the flag
                    // comes back through the progress stop state.
                    if ((bool)x)
                    {
                        NotifyPropertyChange(
                            nameof(Queries),
                            PropertyChangeAction.Change,
                            Queries);
                    }
                },
                code != 0);
        }

        public override string ToString()
        {
            return $@"LogModel: {_path.FullPath}";
        }
    }
}
