using System;
using Newtonsoft.Json;
using RENDALOR.Web.User;
using Xunit;

namespace RENDALOR.Tests.Framework {
    public class WebUserTests {
        [Fact]
        public void IdsSentAsStringsAreRead() {
            var id = Guid.NewGuid();

            Assert.Equal(id, JsonConvert.DeserializeObject<Address>("{\"id\":\"" + id + "\",\"city\":\"Bath\"}").Id);
            Assert.Equal(id, JsonConvert.DeserializeObject<Organization>("{\"id\":\"" + id + "\"}").Id);
        }
    }
}
