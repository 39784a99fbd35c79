/*
 * Sends a Person record with a nested Address through XmlSerializer, once as a byte array and once
 * through a stream, and expects an equal record back. It also checks null input and a mismatched
 * target type, and checks the ToXmlString extension with and without XmlSerializerSettings.
 */
using System;
using System.IO;
using Daltatra.CodeServices.Serialization;
using Xunit;

namespace Daltatra.CodeServices.Tests
{
    public record Address
    {
        public string City { get; set; }
        public Guid Code { get; set; }
    }

    public record Person
    {
        public string Name { get; set; }
        public decimal Height { get; set; }
        public DateTime Born { get; set; }
        public DayOfWeek Day { get; set; }
        public Address Home { get; set; }
        public Address Work { get; set; }
    }

    public class XmlSerializerTests
    {
        /// <summary>
        /// Name holds the XML special characters &lt;, &amp; and &gt;. The other values cover
        /// decimal, a UTC DateTime, an enum and a Guid. Work stays null, so the round trip also
        /// carries a null nested member.
        /// </summary>
        private static readonly Person Bob = new Person { Name = "Bob <&>", Height = 1.82m, Born = new DateTime(1990, 5, 4, 3, 2, 1, DateTimeKind.Utc), Day = DayOfWeek.Friday, Home = new Address { City = "Rome", Code = Guid.NewGuid() } };

        [Fact]
        public void AnObjectWithANestedObjectComesBackEqual()
        {
            var serializer = new XmlSerializer();
            Assert.Equal(Bob, serializer.DeserializeFromBytes<Person>(serializer.SerializeToBytes(Bob)));

            var stream = new MemoryStream();
            serializer.SerializeToStream(Bob, stream);
            // Serializing leaves the stream at its end, so it is rewound before reading.
            stream.Position = 0;
            Assert.Equal(Bob, serializer.DeserializeFromStream<Person>(stream));
        }

        [Fact]
        public void NullComesBackNullAndAnUnrelatedTypeIsRefused()
        {
            var serializer = new XmlSerializer();
            Assert.Null(serializer.DeserializeFromBytes<Person>(serializer.SerializeToBytes<Person>(null)));
            // Bytes written from a Person and read as an Address throw InvalidCastException
            // instead of yielding a partly filled Address.
            Assert.Throws<InvalidCastException>(() => serializer.DeserializeFromBytes<Address>(serializer.SerializeToBytes(Bob)));
        }

        [Fact]
        public void ToXmlStringFollowsTheGivenSettings()
        {
            Assert.Contains("<Name", Bob.ToXmlString());
            // With RootName set, the output opens with an XML declaration and uses Customer as the
            // root element name.
            Assert.StartsWith("<?xml", Bob.ToXmlString(new XmlSerializerSettings { RootName = "Customer" }));
            Assert.Contains("<Customer", Bob.ToXmlString(new XmlSerializerSettings { RootName = "Customer" }));
            Assert.Throws<ArgumentNullException>(() => Bob.ToXmlString(null));
        }
    }
}
