/*
 * Response shape with a message, an error code and a nested object whose only field is Code.
 */
using System;

namespace LanveBex.Library.Model
{
    public class ContentResponse
    {
        public String Message { get; set; }
        public String ErrorCode { get; set; }
        public AdditionalData AdditionalData { get; set; }
    }

    public class AdditionalData
    {
        public string Code { get; set; }
    }
}
