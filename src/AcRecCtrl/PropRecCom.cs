using System.Xml;

using Lorvolin.Bus.AdminConsole.AcDocument;

namespace Lorvolin.Bus.AdminConsole.AcRecCtrl
{
	/// <summary>
	/// Element helpers of the ND200/ND300 setup documents (xml_data/setupdata...); an element is
	/// named by its tag path, e.g. "&lt;xml_data&gt;&lt;setupdata&gt;&lt;communicate&gt;".
	/// </summary>
	internal static class PropRecCom
	{
		/// <summary>
		/// Tag path of the network block, whose values the recorder keeps on an upload.
		/// </summary>
		private const string NetworkTag = "<nwbase>";

		/// <summary>
		/// A copy of a setup document without its checksum element (xml_data/sum), as it is
		/// saved and sent.
		/// </summary>
		public static XmlDocument Xml_sum_clr(XmlDocument doc)
		{
			XmlDocument copy = (XmlDocument)doc.Clone();
			XmlNode sum = copy.SelectSingleNode("/xml_data/sum");
			if (null != sum)
			{
				sum.ParentNode.RemoveChild(sum);
			}
			return copy;
		}

		/// <summary>
		/// The format version of a setup document (xml_data/version); null when it has none.
		/// </summary>
		public static string get_XMLFileVersion(XmlDocument doc)
		{
			XmlNode node = (null == doc) ? null : doc.SelectSingleNode("/xml_data/version");
			return (null == node) ? null : node.InnerText;
		}

		/// <summary>
		/// Copies the text of one element from a document into another (created there if missing).
		/// </summary>
		public static void TAG_set(string tag, XmlDocument from, XmlDocument to)
		{
			XmlNode node = from.SelectSingleNode(ToXPath(tag));
			if (null != node)
			{
				SetElement(to, tag, node.InnerText);
			}
		}

		/// <summary>
		/// Sets the text of an element (created if missing), except in the network block.
		/// </summary>
		public static void Xml_set_Element_net_pass(XmlDocument doc, string tag, string text)
		{
			if (0 > tag.IndexOf(NetworkTag))
			{
				SetElement(doc, tag, text);
			}
		}

		/// <summary>
		/// Writes a document to the recorder debug log (before a change).
		/// </summary>
		public static void ND_DEBUG_ON(XmlDocument doc)
		{
			SaRecStdAfx3.ssFileWrite("setup document before: " + doc.OuterXml);
		}

		/// <summary>
		/// Writes a document to the recorder debug log (after a change).
		/// </summary>
		public static void ND_DEBUG_OF(XmlDocument doc)
		{
			SaRecStdAfx3.ssFileWrite("setup document after: " + doc.OuterXml);
		}

		/// <summary>
		/// "&lt;a&gt;&lt;b&gt;" as the XPath "/a/b".
		/// </summary>
		private static string ToXPath(string tag)
		{
			return tag.Replace("><", "/").Replace("<", "/").Replace(">", string.Empty);
		}

		/// <summary>
		/// Sets the text of the element of a tag path, creating the missing elements; a leaf
		/// that has child elements keeps them.
		/// </summary>
		private static void SetElement(XmlDocument doc, string tag, string text)
		{
			XmlNode node = doc;
			foreach (string name in ToXPath(tag).TrimStart('/').Split('/'))
			{
				XmlNode child = node.SelectSingleNode(name);
				node = (null == child) ? node.AppendChild(doc.CreateElement(name)) : child;
			}
			if (null == node.SelectSingleNode("*"))
			{
				node.InnerText = text;
			}
		}
	}
}
