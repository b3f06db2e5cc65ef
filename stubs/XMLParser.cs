// Stand-in for the small XML reader library the language loader uses, built on System.Xml.
using System;
using System.Collections;
using System.Xml;

public class XMLNodeList : ArrayList
{
}

public class XMLNode
{
	readonly XmlNode node;
	internal XMLNode(XmlNode node) { this.node = node; }

	// Path: names joined by '>'; a name gives the list of child elements, a number indexes a list, "@name" an attribute.
	object Walk(string path)
	{
		object cur = this;
		foreach (string part in path.Split('>'))
		{
			int i;
			XMLNode n = cur as XMLNode;
			if (cur is XMLNodeList && int.TryParse(part, out i)) cur = i < ((XMLNodeList)cur).Count ? ((XMLNodeList)cur)[i] : null;
			else if (n != null && part.StartsWith("@"))
			{
				XmlAttribute a = n.node.Attributes == null ? null : n.node.Attributes[part.Substring(1)];
				cur = a == null ? null : a.Value;
			}
			else if (n != null)
			{
				XMLNodeList list = new XMLNodeList();
				foreach (XmlNode c in n.node.ChildNodes) if (c is XmlElement && c.Name == part) list.Add(new XMLNode(c));
				cur = list;
			}
			else return null;
		}
		return cur;
	}

	public XMLNodeList GetNodeList(string path) { return Walk(path) as XMLNodeList; }
	public string getVal(string path) { return Walk(path) as string; }
}

public class XMLParser
{
	public XMLNode Parse(string content)
	{
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(content.Trim());
		return new XMLNode(doc);
	}
}
