/*
 * Exception that carries the storage nodes concerned, which are set after construction with
 * SetNodes; it declares no constructor or message of its own.
 */
using System;
using System.Reflection;

namespace TorbeRo.Client.IO.Capacity {

    [Obfuscation ( ApplyToMembers = false )]
    public class CapacityLimitException : Exception {
        public const int DefaultLimit = 2000;
        private StorageNode[] nodes;

        public StorageNode[] GetNodes() {
            return nodes;
        }

        public void SetNodes(StorageNode[] value) {
            nodes = value;
        }

    }

}
