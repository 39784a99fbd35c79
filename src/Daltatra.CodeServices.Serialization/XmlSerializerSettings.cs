/*
 * Holds XML serialization options by forwarding every property to one inner
 * SharpSerializerXmlSettings object, so the wrapper stores no values of its own. XmlSerializer
 * passes that inner object to a new SharpSerializer in its property-changed handler, and reads
 * Encoding directly to convert between strings and bytes. Advanced options are reached through
 * Inner.AdvancedSettings, so they and the top-level options live in the same object.
 */
using System;
using System.Collections.Generic;

namespace Daltatra.CodeServices.Serialization {

    /// <summary>
    ///   This class is a wrapper around <see cref="Polenter.Serialization.SharpSerializerXmlSettings"/>.
    /// </summary>
    public class XmlSerializerSettings : ISerializerSettings {

        /// <summary>
        /// Readonly, so the same instance serves the settings for their whole life and the setters
        /// below change it in place. It is internal so XmlSerializer can hand it to
        /// SharpSerializer.
        /// </summary>
        internal readonly Polenter.Serialization.SharpSerializerXmlSettings Inner = new Polenter.Serialization.SharpSerializerXmlSettings();

        /// <summary>
        ///   Builds a new settings object, with a default UTF8 encoding.
        /// </summary>
        public XmlSerializerSettings() {
            // Set through the property, so the value lands in Inner. Both the SharpSerializer
            // built from Inner and XmlSerializer's byte and string conversions read it, so a
            // single setting keeps them consistent.
            Encoding = Common.Portability.PortableEncoding.UTF8WithoutBOM;
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.Base64FormattingOptions"/>
        public Base64FormattingOptions Base64FormattingOptions {
            get { return Inner.Base64FormattingOptions; }
            set { Inner.Base64FormattingOptions = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.Culture"/>
        public System.Globalization.CultureInfo Culture {
            get { return Inner.Culture; }
            set { Inner.Culture = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.Encoding"/>
        public System.Text.Encoding Encoding {
            // The getter reads Inner, so replacing the encoding here also changes what an
            // XmlSerializer holding these settings uses in ConvertStringToByteArray and
            // ConvertByteArrayToString.
            get { return Inner.Encoding; }
            set { Inner.Encoding = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.IncludeAssemblyVersionInTypeName"/>
        public bool IncludeAssemblyVersionInTypeName {
            // Forwarded unchanged to Inner with no validation, as are the two flags that follow.
            get { return Inner.IncludeAssemblyVersionInTypeName; }
            set { Inner.IncludeAssemblyVersionInTypeName = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.IncludeCultureInTypeName"/>
        public bool IncludeCultureInTypeName {
            get { return Inner.IncludeCultureInTypeName; }
            set { Inner.IncludeCultureInTypeName = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.IncludePublicKeyTokenInTypeName"/>
        public bool IncludePublicKeyTokenInTypeName {
            get { return Inner.IncludePublicKeyTokenInTypeName; }
            set { Inner.IncludePublicKeyTokenInTypeName = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.AdvancedSettings.SimpleValueConverter"/>
        [CLSCompliant(false)]
        public Polenter.Serialization.Advanced.Xml.ISimpleValueConverter SimpleValueConverter {
            // Reads and writes go through Inner.AdvancedSettings, the object the serializer
            // receives, so there is no second copy to keep in sync.
            get { return Inner.AdvancedSettings.SimpleValueConverter; }
            set { Inner.AdvancedSettings.SimpleValueConverter = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.AdvancedSettings.AttributesToIgnore"/>
        public IList<Type> AttributesToIgnore {
            // The getter hands back whatever Inner.AdvancedSettings returns, not a copy made by
            // this class.
            get { return Inner.AdvancedSettings.AttributesToIgnore; }
            set { Inner.AdvancedSettings.AttributesToIgnore = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.AdvancedSettings.PropertiesToIgnore"/>
        [CLSCompliant(false)]
        public Polenter.Serialization.Advanced.PropertiesToIgnore PropertiesToIgnore {
            get { return Inner.AdvancedSettings.PropertiesToIgnore; }
            set { Inner.AdvancedSettings.PropertiesToIgnore = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.AdvancedSettings.RootName"/>
        public string RootName {
            // Null or empty names are passed through as given; this class makes no check.
            get { return Inner.AdvancedSettings.RootName; }
            set { Inner.AdvancedSettings.RootName = value; }
        }

        /// <inheritdoc cref="Polenter.Serialization.SharpSerializerXmlSettings.AdvancedSettings.TypeNameConverter"/>
        [CLSCompliant(false)]
        public Polenter.Serialization.Advanced.Serializing.ITypeNameConverter TypeNameConverter {
            get { return Inner.AdvancedSettings.TypeNameConverter; }
            set { Inner.AdvancedSettings.TypeNameConverter = value; }
        }
    }
}
