using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Belvevik.LogViewer.View;

namespace Belvevik.LogViewer.Model {
	/// <summary>
	/// Thin XML root wrapper forwarding to the global model; with no model it reads and writes
	/// nothing.
	/// </summary>
	[XmlRoot ("LogModel")]
	public class LogModelHelper : IXmlSerializable {
		public XmlSchema GetSchema () {
			return Helper.LogModel?.GetSchema ();
		}

		public void ReadXml (XmlReader reader) {
			// The model reads element after element; Mono hands the saved setting over with its
			// indentation, so whitespace is skipped here.
			Helper.LogModel?.ReadXml (XmlReader.Create (reader, new XmlReaderSettings { IgnoreWhitespace = true }));
		}

		public void WriteXml (XmlWriter writer) {
			Helper.LogModel?.WriteXml (writer);
		}
	}
}
