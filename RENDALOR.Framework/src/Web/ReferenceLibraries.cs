using System;
using System.Collections.Generic;

namespace RENDALOR.Web
{
    /// <summary>
    /// The kinds of content the web API answers with.
    /// </summary>
    public enum ContentTypeClass
    {
        text_none,
        text_plain,
        xml_ffs,
        application_json,
        image_binary,
        image_gif,
        image_jpeg,
        image_png,
    }

    /// <summary>
    /// Tables that map web media types to the kinds of content the API reads.
    /// </summary>
    public static class ReferenceLibraries
    {
        public static Dictionary<string, ContentTypeClass> ContentTypes { get; } = new Dictionary<string, ContentTypeClass>(StringComparer.OrdinalIgnoreCase)
        {
            ["application/json"] = ContentTypeClass.application_json,
            ["text/json"] = ContentTypeClass.application_json,
            ["text/plain"] = ContentTypeClass.text_plain,
            ["text/html"] = ContentTypeClass.text_plain,
            ["application/xml"] = ContentTypeClass.xml_ffs,
            ["text/xml"] = ContentTypeClass.xml_ffs,
            ["application/octet-stream"] = ContentTypeClass.image_binary,
            ["image/gif"] = ContentTypeClass.image_gif,
            ["image/jpeg"] = ContentTypeClass.image_jpeg,
            ["image/png"] = ContentTypeClass.image_png,
        };
    }
}
