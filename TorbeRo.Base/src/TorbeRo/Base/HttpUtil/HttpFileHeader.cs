/*
 * Serializable header entry with a name, a value and a System flag; the three-argument constructor
 * sets all three, and the empty one leaves them at their defaults.
 */
using System;
using System.Reflection;
using TorbeRo.Base.HttpUtil.Light;

namespace TorbeRo.Base.HttpUtil
{
    [Serializable]
    [Obfuscation]
    public class HttpFileHeader
    {
        public HttpFileHeader()
        {
        }

        public HttpFileHeader(string name, string headerValue, bool system)
        {
            Name = name;
            System = system;
            Value = headerValue;
        }

        public string Name { get; set; }
        public bool System { get; set; }
        public string Value { get; set; }
    }
}
