/*
 * Stand-in for the AMS.Profile settings library, which NuGet does not serve. It holds only the
 * members Module1 calls: Xml keeps named entries in sections of a real XML file,
 * <profile><section name="..."><entry name="...">value</entry></section></profile>.
 */
using System;
using System.IO;
using System.Xml;

namespace AMS.Profile
{
	public class Xml
	{
		private string m_fileName;

		public Xml(string fileName)
		{
			m_fileName = fileName;
		}

		public void SetValue(string section, string entry, object value)
		{
			XmlDocument doc = load();
			XmlElement sectionNode = find(doc.DocumentElement, "section", section);
			XmlElement entryNode = find(sectionNode, "entry", entry);
			entryNode.InnerText = Convert.ToString(value);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_fileName)));
			doc.Save(m_fileName);
		}

		public int GetValue(string section, string entry, int defaultValue)
		{
			XmlElement entryNode = find(find(load().DocumentElement, "section", section), "entry", entry);
			int value;
			return int.TryParse(entryNode.InnerText, out value) ? value : defaultValue;
		}

		private XmlDocument load()
		{
			XmlDocument doc = new XmlDocument();
			if (File.Exists(m_fileName))
				doc.Load(m_fileName);
			else
				doc.AppendChild(doc.CreateElement("profile"));
			return doc;
		}

		// The named child of the node, added when it is missing.
		private static XmlElement find(XmlElement parent, string tag, string name)
		{
			foreach (XmlElement child in parent.GetElementsByTagName(tag))
				if (child.GetAttribute("name") == name)
					return child;
			XmlElement node = parent.OwnerDocument.CreateElement(tag);
			node.SetAttribute("name", name);
			parent.AppendChild(node);
			return node;
		}
	}
}
