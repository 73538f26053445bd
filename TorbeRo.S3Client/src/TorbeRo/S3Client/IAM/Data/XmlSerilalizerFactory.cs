/*
 * Caches one XmlSerializer per type, each bound to the IAM document namespace, and hands them out
 * under a lock so concurrent callers share one instance per type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TorbeRo.S3Client.IAM.Data
{
    static class XmlSerilalizerFactory
    {
        /// <summary>
        /// Entries are never removed, so each type is built once per process.
        /// </summary>
        private static Dictionary<Type, XmlSerializer> s_HashTable = new Dictionary<Type, XmlSerializer>();
        private static readonly object s_HashTableLock = new object();

        public static XmlSerializer GetSerializer(Type type)
        {
            lock (s_HashTableLock)
            {
                if (!s_HashTable.ContainsKey(type))
                {
                    s_HashTable.Add(type, new XmlSerializer(type, "https://iam.amazonaws.com/doc/2010-05-08/"));
                }
                return s_HashTable[type];
            }
        }

    }

    [Serializable()]
    public class GetGroupResponse : GenericAwsResponse
    {
        public GetGroupResult GetGroupResult;
    }
}
