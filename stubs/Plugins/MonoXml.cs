// Replacement for Mono.Xml.SecurityParser: reads XML text with System.Xml into a System.Security.SecurityElement tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public partial class SecurityParser
    {
        SecurityElement root;

        public void LoadXml(string xml)
        {
            root = null;
            if (xml != null && xml.Length > 0 && xml[0] == '\uFEFF')
            {
                xml = xml.Substring(1);
            }
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Ignore,
                IgnoreComments = true,
                IgnoreProcessingInstructions = true
            };
            var stack = new Stack<SecurityElement>();
            using (XmlReader reader = XmlReader.Create(new StringReader(xml ?? string.Empty), settings))
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            var element = new SecurityElement(reader.Name);
                            bool empty = reader.IsEmptyElement;
                            if (reader.MoveToFirstAttribute())
                            {
                                do
                                {
                                    // Values are kept escaped, as SecurityElement.Attribute unescapes them.
                                    element.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
                                }
                                while (reader.MoveToNextAttribute());
                                reader.MoveToElement();
                            }
                            if (stack.Count > 0)
                            {
                                stack.Peek().AddChild(element);
                            }
                            else
                            {
                                root = element;
                            }
                            if (!empty)
                            {
                                stack.Push(element);
                            }
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            if (stack.Count > 0)
                            {
                                SecurityElement current = stack.Peek();
                                current.Text = SecurityElement.Escape((current.Text ?? string.Empty) + reader.Value);
                            }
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
