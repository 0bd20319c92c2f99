/*
 * Extension methods on XmlWriter that each write one element holding one value: a double through
 * WriteValue, a bool as a 0 or 1 string, and an int through ToString.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace System.Xml
{
    public static class XmlWriterExtensions
    {
        public static void WriteElementDouble(this XmlWriter writer, string elementName, double value)
        {
            writer.WriteStartElement(elementName);
            writer.WriteValue(value);
            writer.WriteEndElement();
        }

        public static void WriteElementBoolean(this XmlWriter writer, string elementName, bool value)
        {
            // For example, true is written as "1" and false as "0".
            writer.WriteElementString(elementName, Convert.ToInt32(value).ToString());
        }

        public static void WriteElementInt(this XmlWriter writer, string elementName, int value)
        {
            writer.WriteElementString(elementName, value.ToString());
        }
    }
}
