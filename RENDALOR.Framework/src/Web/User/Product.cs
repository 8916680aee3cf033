/*
 * A plain product record carrying an id, a normalized name, a display name, a tag line and a
 * website.
 */
using System;

namespace RENDALOR.Web.User
{
    public class Product : IProduct
    {
        public Guid Id { get; set; }

        public string NormalizedName { get; set; }

        public string Name { get; set; }

        public string TagLine { get; set; }

        public string Website { get; set; }
    }
}
