/*
 * Extension helpers for the log model: a Comparison-based BinarySearch for lists, XML read and
 * write of IXmlSerializable collections where each item is an element named after its type,
 * colour/string conversion that fails quietly, mapping of bracketed priority tags, and HashSet
 * copying to an array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

using Belvevik.LogViewer.Model.Event;

namespace Belvevik.LogViewer.Model {
	public static class ModelExtesions {
		public static int BinarySearch<TList> (this List<TList> list, TList value, Comparison<TList> comparator) {
			return list.BinarySearch (0, list.Count, value, Comparer<TList>.Create (comparator));
		}

		/// <summary>
		/// The reader must sit on the wrapper element; it is consumed, then child elements named
		/// after T are read until another name or a closing tag, and that closing tag is consumed
		/// too. Each item's ReadXml must move the reader past its own element, or the loop never
		/// ends.
		/// </summary>
		public static void ReadXml<T> (this IList<T> list, XmlReader reader, Func<T> creater) where T: IXmlSerializable {
			list.Clear ();
			bool isEmpty = reader.IsEmptyElement;
			reader.Read ();
			if (isEmpty)
				return;
			while (!reader.EOF && reader.Name == typeof (T).Name && reader.NodeType != XmlNodeType.EndElement) {
				// An empty element with no attributes holds no data, so it is passed over without
				// creating an item.
				if (reader.IsEmptyElement && !reader.HasAttributes) {
					reader.Read ();
					continue;
				}
				T item = creater ();
				item.ReadXml (reader);
				list.Add (item);
			}

			if (reader.NodeType == XmlNodeType.EndElement)
				reader.ReadEndElement ();
		}

		public static void WriteXml<T> (this IEnumerable<T> list, XmlWriter writer) where T: IXmlSerializable {
			foreach (var item in list) {
				// Null items are skipped, and the element name typeof(T).Name is the one ReadXml
				// looks for.
				if (item == null)
					continue;
				writer.WriteStartElement (typeof (T).Name);
				item.WriteXml (writer);
				writer.WriteEndElement ();
			}
		}

		public static Color ConvertToColor (this string val) {
			try {
				if (!string.IsNullOrEmpty (val)) {
					object c = new ColorConverter ().ConvertFromString (val);
					if (c != null)
						return (Color) c;
				}
			} catch {}
			// Null, empty or unparseable text all give Color.Empty, and ConvertToString turns
			// Color.Empty back into null.
			return Color.Empty;
		}

		public static string ConvertToString (this Color value) {
			try {
				if (!value.IsEmpty) {
					string c = new ColorConverter ().ConvertToString (value);
					if (c != null)
						return c;
				}
			} catch {}
			return null;
		}

		public static LogPriority ToPriority (this string stringPriority) {
			LogPriority pri;
			switch (stringPriority) {
			case "[C]":
			case "[Critical]": pri = LogPriority.Critical; break;
			case "[D]":
			case "[Debug]": pri = LogPriority.Debug; break;
			case "[E]":
			case "[Error]": pri = LogPriority.Error; break;
			case "[Ex]":
			case "[Exception]": pri = LogPriority.Exception; break;
			case "[N]":
			case "[Note]": pri = LogPriority.Note; break;
			case "[W]":
			case "[Warning]": pri = LogPriority.Warning; break;
			// Any other tag, including null or "[Info]", is treated as Information.
			default: pri = LogPriority.Information; break;
			}
			return pri;
		}

		public static TValue[] ToArray<TValue> (this HashSet <TValue> hash) {
			int size = hash.Count;
			var array = new TValue[size];
			hash.CopyTo (array, 0, size);
			return array;
		}
	}
}
