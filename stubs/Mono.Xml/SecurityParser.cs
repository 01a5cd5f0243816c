// Replacement for Mono's Mono.Xml.SecurityParser (in Mono's mscorlib, which Unity ships; not in .NET), built on System.Xml:
// it reads an XML text into a tree of System.Security.SecurityElement, as Mono's does. Only what src/ calls:
// LoadXml(string) and ToXml(). Attribute values and texts are stored escaped, as Mono stores them, so
// SecurityElement.Attribute/Text/SearchForTextOfTag give them back unescaped.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml
{
	public class SecurityParser
	{
		private SecurityElement root;

		public void LoadXml(string xml)
		{
			root = null;
			Stack<SecurityElement> stack = new Stack<SecurityElement>();
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Ignore;

			using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						SecurityElement element = new SecurityElement(reader.Name);
						if (root == null)
							root = element;
						else
							stack.Peek().AddChild(element);
						bool isEmpty = reader.IsEmptyElement;
						while (reader.MoveToNextAttribute())
							element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
						if (!isEmpty)
							stack.Push(element);
						break;
					case XmlNodeType.EndElement:
						stack.Pop();
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						stack.Peek().Text = SecurityElement.Escape(reader.Value);
						break;
					}
				}
			}
		}

		public SecurityElement ToXml()
		{
			return root;
		}
	}
}
