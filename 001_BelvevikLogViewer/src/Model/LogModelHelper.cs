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
			Helper.LogModel?.ReadXml (reader);
		}

		public void WriteXml (XmlWriter writer) {
			Helper.LogModel?.WriteXml (writer);
		}
	}
}
