/*
 * Typed counterpart of a content config entry: the kind, limit and timestamps are held as
 * ContentType, int and long instead of strings.
 */
using System;
using tweety.Config;

namespace tweety.Content
{
    [Serializable]
    public struct ContentAsset
    {
        public string Id;
        public ContentType Type;
        public string FilePath;
        public byte[] Bytes;
        public long FileTimestamp;
        public long MetaTimestamp;
        public string TargetUrl;
        public int ShowLimit;
        public long ValidTo;
    }

}
