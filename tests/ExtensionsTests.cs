/*
 * Checks that an object survives a round trip through the XML and byte extension methods. It also
 * checks that XML written under a default namespace can be read back with the same namespace, but
 * not without it.
 */
using System;
using Samurai.Wakizashi.Extensions;
using Xunit;

namespace Samurai.Wakizashi.Tests
{
    public class ExtensionsTests
    {
        public class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public void ObjectRoundTripsThroughXml()
        {
            var xml = new Person { Name = "Ann", Age = 31 }.ToXml();

            var back = ObjectExtensions.FromXml<Person>(xml);

            Assert.Equal("Ann", back.Name);
            Assert.Equal(31, back.Age);
        }

        [Fact]
        public void ObjectRoundTripsThroughBytes()
        {
            var bytes = new Person { Name = "Bo", Age = 7 }.ToBytes();

            var back = ObjectExtensions.FromBytes<Person>(bytes);

            Assert.Equal("Bo", back.Name);
            Assert.Equal(7, back.Age);
        }

        [Fact]
        public void ObjectRoundTripsThroughXmlUnderADefaultNamespace()
        {
            // The namespace passed here is written as the default xmlns on the root element, which
            // the first assertion below checks.
            var xml = new Person { Name = "Cy", Age = 3 }.ToXml("urn:people");

            var back = (Person)ObjectExtensions.FromXml(typeof(Person), xml, "urn:people");

            Assert.Contains("xmlns=\"urn:people\"", xml);
            Assert.Equal("Cy", back.Name);
            // Reading the same XML without the namespace is required to throw, so the namespace
            // has to be given on both sides.
            Assert.Throws<InvalidOperationException>(() => ObjectExtensions.FromXml(typeof(Person), xml));
        }
    }
}
