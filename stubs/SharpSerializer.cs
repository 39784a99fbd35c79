// Stand-in for the XML serializer Polenter.Serialization (SharpSerializer), which no registry serves here.
// Only the members that this project uses. It writes an object as XML: a root element named by RootName
// carrying the object's type name, one child element per public read-write property, simple values written
// with the settings' culture, byte arrays as Base64, nested objects the same way, nulls marked. Other
// collections are not supported.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Polenter.Serialization.Advanced;

namespace Polenter.Serialization
{
    /// <summary>
    ///   Settings of <see cref="SharpSerializer"/>.
    /// </summary>
    public sealed class SharpSerializerXmlSettings
    {
        public Base64FormattingOptions Base64FormattingOptions { get; set; }

        public CultureInfo Culture { get; set; } = CultureInfo.InvariantCulture;

        public Encoding Encoding { get; set; } = Encoding.UTF8;

        public bool IncludeAssemblyVersionInTypeName { get; set; }

        public bool IncludeCultureInTypeName { get; set; }

        public bool IncludePublicKeyTokenInTypeName { get; set; }

        public AdvancedSharpSerializerXmlSettings AdvancedSettings { get; } = new AdvancedSharpSerializerXmlSettings();
    }

    /// <summary>
    ///   Serializes objects to XML and back.
    /// </summary>
    public sealed class SharpSerializer
    {
        private readonly SharpSerializerXmlSettings _settings;

        public SharpSerializer(SharpSerializerXmlSettings settings)
        {
            _settings = settings;
        }

        public void Serialize(object data, Stream stream)
        {
            var writerSettings = new XmlWriterSettings { Encoding = _settings.Encoding, Indent = true, CloseOutput = false };
            using (var writer = XmlWriter.Create(stream, writerSettings))
            {
                ToElement(_settings.AdvancedSettings.RootName, data).WriteTo(writer);
            }
        }

        public object Deserialize(Stream stream)
        {
            return FromElement(XElement.Load(stream, LoadOptions.PreserveWhitespace));
        }

        private XElement ToElement(string name, object value)
        {
            if (value == null)
            {
                return new XElement(name, new XAttribute("null", true));
            }
            var type = value.GetType();
            var element = new XElement(name, new XAttribute("type", type.FullName + ", " + type.Assembly.GetName().Name));
            if (IsSimple(type))
            {
                element.Value = value is DateTime dateTime ? dateTime.ToString("o", _settings.Culture)
                    : value is byte[] bytes ? Convert.ToBase64String(bytes, _settings.Base64FormattingOptions)
                    : Convert.ToString(value, _settings.Culture);
            }
            else
            {
                element.Add(Properties(type).Select(p => ToElement(p.Name, p.GetValue(value))));
            }
            return element;
        }

        private object FromElement(XElement element)
        {
            if (element.Attribute("null") != null)
            {
                return null;
            }
            var type = Type.GetType(element.Attribute("type").Value, true);
            if (type.IsEnum)
            {
                return Enum.Parse(type, element.Value);
            }
            if (type == typeof(Guid))
            {
                return new Guid(element.Value);
            }
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(element.Value);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(element.Value, _settings.Culture, DateTimeStyles.RoundtripKind);
            }
            if (IsSimple(type))
            {
                return Convert.ChangeType(element.Value, type, _settings.Culture);
            }
            var value = Activator.CreateInstance(type, true);
            foreach (var property in Properties(type))
            {
                var child = element.Element(property.Name);
                if (child != null)
                {
                    property.SetValue(value, FromElement(child));
                }
            }
            return value;
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(byte[]);
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
        }
    }
}

namespace Polenter.Serialization.Advanced
{
    /// <summary>
    ///   Further settings of <see cref="SharpSerializerXmlSettings"/>; only <see cref="RootName"/> is read.
    /// </summary>
    public sealed class AdvancedSharpSerializerXmlSettings
    {
        public Xml.ISimpleValueConverter SimpleValueConverter { get; set; }

        public IList<Type> AttributesToIgnore { get; set; } = new List<Type>();

        public PropertiesToIgnore PropertiesToIgnore { get; set; } = new PropertiesToIgnore();

        public string RootName { get; set; } = "Root";

        public Serializing.ITypeNameConverter TypeNameConverter { get; set; }
    }

    /// <summary>
    ///   Properties to leave out; not read by this stand-in.
    /// </summary>
    public sealed class PropertiesToIgnore
    {
    }
}

namespace Polenter.Serialization.Advanced.Xml
{
    /// <summary>
    ///   Converts simple values to text and back; not read by this stand-in.
    /// </summary>
    public interface ISimpleValueConverter
    {
    }
}

namespace Polenter.Serialization.Advanced.Serializing
{
    /// <summary>
    ///   Converts types to names and back; not read by this stand-in.
    /// </summary>
    public interface ITypeNameConverter
    {
    }
}
