using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using Elnerex.IO.Hash;
using Elnerex.IO.Utilities;
using Xunit;

namespace Elnerex.Tests.P014
{
    public class UtilitiesTests
    {
        [Fact]
        public void HashesAreStableAndTellInputsApart()
        {
            var data = Encoding.UTF8.GetBytes("The quick brown fox jumps over the lazy dog");
            var other = Encoding.UTF8.GetBytes("The quick brown fox jumps over the lazy cog");
            IHashProvider[] providers = { new Murmur2Hash(), new Murmur2HashUnsafe(), new OneAtATimeHash(), new OneAtATimeHashUnsafe(), new Lookup3HashUnsafe() };
            foreach (var provider in providers)
            {
                using (provider)
                {
                    var hash = provider.ComputeHash(data);
                    Assert.Equal(hash, provider.ComputeHash(data));
                    Assert.NotEqual(hash, provider.ComputeHash(other));
                    Assert.Equal(hash, provider.ComputeHash(new MemoryStream(data)));
                }
            }
        }

        [Fact]
        public void UrlQueryBuilderJoinsPathsAndQueryItems()
        {
            string url = new UrlQueryBuilder("https://127.0.0.1/api").AppendPath("files", "42").AppendQueryItem("fields", "name").AppendQueryItem("parent", null, true);
            Assert.Equal("https://127.0.0.1/api/files/42?fields=name&parent=null", url);
        }

        [Fact]
        public async Task RetryPolicyRetriesOnlyMatchingFailures()
        {
            int calls = 0;
            var policy = Policy.Handle<IOException>().WaitAndRetry(2);
            var result = await policy.ExecuteAsync(() => ++calls < 3 ? Task.FromException<int>(new IOException()) : Task.FromResult(calls));
            Assert.Equal(3, result);

            calls = 0;
            await Assert.ThrowsAsync<IOException>(() => policy.ExecuteAsync(() => { calls++; return Task.FromException<int>(new IOException()); }));
            Assert.Equal(3, calls);

            calls = 0;
            await Assert.ThrowsAsync<InvalidOperationException>(() => policy.ExecuteAsync(() => { calls++; return Task.FromException(new InvalidOperationException()); }));
            Assert.Equal(1, calls);
        }

        [DataContract]
        public class Settings
        {
            [DataMember] public string Name { get; set; }
            [DataMember] public int Count { get; set; }
        }

        [Fact]
        public void SerializationUtilitiesRoundTripsJson()
        {
            var path = Path.Combine(Path.GetTempPath(), "p014-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                Assert.True(SerializationUtilities.Serialize(path, new Settings { Name = "plan", Count = 3 }));
                var read = SerializationUtilities.Deserialize<Settings>(path);
                Assert.Equal("plan", read.Name);
                Assert.Equal(3, read.Count);
                File.WriteAllText(path, "not json");
                Assert.Null(SerializationUtilities.Deserialize<Settings>(path));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
