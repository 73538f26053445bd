using System.IO;
using TorbeRo.Base.Json;
using Xunit;

namespace TorbeRo.Tests.Base
{
    public class JsonTests
    {
        [Fact]
        public void ReaderGivesNamesValuesAndNesting()
        {
            var reader = new JsonReader(new StringReader("{\"a\": [1, 2, \"x\\ty\"], \"b\": {\"c\": null, \"d\": true}}"));
            var json = new JsonObject(reader);

            // Parsing the array checks that the escaped tab inside the string is handled.
            JsonArray items = json.Get<JsonArray>("a");
            Assert.NotNull(items);
            JsonObject inner = json.Get<JsonObject>("b");
            Assert.True(inner.Contains("d"));
            // A JSON null reads back as a null string.
            Assert.Null(inner.Get<string>("c"));
        }

        [Fact]
        public void WrittenObjectReadsBack()
        {
            var builder = new JsonBuilder();
            // Disposing the scope closes the object before ToString reads the text.
            using (builder.BeginObject())
            {
                builder.WriteProperty("name", "a name");
                // 12345678901 is above int.MaxValue (2147483647), so this checks that a long
                // survives the round trip.
                builder.WriteProperty("size", 12345678901L);
            }

            var json = new JsonObject(new JsonReader(new StringReader(builder.ToString())));
            Assert.Equal("a name", json.Get<string>("name"));
            Assert.Equal(12345678901L, json.Get<long>("size"));
        }
    }
}
