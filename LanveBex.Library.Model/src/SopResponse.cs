/*
 * Per-instance record holding a Guid, a cluster key, an instance UID, an instance number kept as a
 * string, and a frame count.
 */
using System;

namespace LanveBex.Library.Model
{
    public class SopResponse
    {
        public Guid GUID { get; set; }
        public int ClusterKey { get; set; }
        public string SopInstanceUid { get; set; }
        public string InstanceNumber { get; set; }
        public int Frames { get; set; }
    }
}
