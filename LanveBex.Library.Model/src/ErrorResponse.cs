/*
 * Wraps a single message string, which is the whole content of this response.
 */
using System;

namespace LanveBex.Library.Model
{
    public class ErrorResponse
    {
        public String Message { get; set; }
    }
}
