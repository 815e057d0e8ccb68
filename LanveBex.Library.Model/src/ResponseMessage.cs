/*
 * Wraps one message string, the same shape as ErrorResponse.
 */
using System;

namespace LanveBex.Library.Model
{
    public class ResponseMessage
    {
        public String Message { get; set; }
    }
}
