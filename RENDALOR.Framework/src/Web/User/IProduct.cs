/*
 * A product record holding a Guid id, plain and normalized names, a tagline and a website.
 */
using System;

namespace RENDALOR.Web.User
{
    public interface IProduct
    {
        Guid Id { get; set; }
        string NormalizedName { get; set; }
        string Name { get; set; }
        string TagLine { get; set; }
        string Website { get; set; }
    }
}
