/*
 * Declares three public enums, each a small set of named values with default numbering from zero,
 * so BucketNaming gives Allowed 0, Valid 1 and ValidDNS 2.
 */
using System.Reflection;

namespace TorbeRo.NirvanixClient.Nirvanix {
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum BucketNaming {
        Allowed,
        Valid,
        ValidDNS
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum Datacenter {
        US,
        EU
    }

    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public enum MetadataDirective {
        Copy,
        Replace
    }
}
