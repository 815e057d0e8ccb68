/*
 * Pairs a page address with its title as two settable strings.
 */
using System;

namespace LanveBex.Library.Model
{
    public class BrowserInfo
    {
        public String Url { get; set; }
        public String Title { get; set; }
    }
}
