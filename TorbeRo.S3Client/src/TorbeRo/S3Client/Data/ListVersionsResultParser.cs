/*
 * Parses a ListVersions XML response from a stream into an InternalListVersionsResult. Parse walks
 * the top-level elements, collecting the scalar fields and passing each Version or DeleteMarker
 * element to ParseVersion and each CommonPrefixes element to ParseCommonPrefixes. Both helpers
 * move the shared reader past their element before control returns. Results and versions are built
 * through the virtual CreateResult and CreateVersion, so a subclass can return derived types.
 * Input that ends before the expected closing tag raises ClientLibException.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using  Resources = TorbeRo.S3Client.Properties.Resources;


namespace TorbeRo.S3Client.Data
{
  // Small helper class for parsing the response on a request to ListVersions.
  class ListVersionsResultParser
  {
    // Allows for creating derived types.
    protected virtual InternalListVersionsResult CreateResult(string name, string prefix, string keyMarker, string versionIdMarker, string nextKeyMarker, string nextVersionIdMarker, int maxKeys, bool isTruncated, string delimiter, IEnumerable<ObjectVersion> objects, IEnumerable<string> commonPrefixes) {
      var result = new InternalListVersionsResult(name, prefix, keyMarker, versionIdMarker, nextKeyMarker, nextVersionIdMarker, maxKeys, isTruncated,
        delimiter, objects, commonPrefixes);
      return result;
    }

    protected virtual ObjectVersion CreateVersion(string name, System.DateTime lastModified, string etag, long size, string  storageClass, ACLPrincipal owner) {
      return new ObjectVersion(name, lastModified, etag, size, storageClass, owner);
    }

    public virtual InternalListVersionsResult Parse(Stream s) {
      string name = null;
      string prefix = null;
      string keyMarker = null;
      string versionIdMarker = null;
      string nextKeyMarker = null;
      string nextVersionIdMarker = null;
      // Int32.MinValue marks a response with no MaxKeys element, since any parsed value replaces
      // it.
      int maxKeys = System.Int32.MinValue;
      bool isTruncated = false;
      string delimiter = null;
      List<ObjectVersion> objects = new List<ObjectVersion>();
      List<string> commonPrefixes = new List<string>();
      using (XmlTextReader reader = new XmlTextReader(s)) {
        while (reader.Read()) {
          if (reader.NodeType == XmlNodeType.Element) {
            // Only a top-level Prefix reaches this branch; Prefix elements inside CommonPrefixes
            // have already been consumed by ParseCommonPrefixes.
            if (reader.Name == "Name") {
              name = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "Prefix") {
              prefix = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "KeyMarker") {
              keyMarker = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "VersionIdMarker") {
              versionIdMarker = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "NextKeyMarker") {
              nextKeyMarker = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "NextVersionIdMarker") {
              nextVersionIdMarker = ByteFormatter.ReadElementText(reader);
            }
            else if (reader.Name == "MaxKeys") {
              maxKeys = int.Parse(ByteFormatter.ReadElementText(reader));
            }
            else if (reader.Name == "IsTruncated") {
              isTruncated = bool.Parse(ByteFormatter.ReadElementText(reader));
            }
            else if (reader.Name == "Delimiter") {
              delimiter = ByteFormatter.ReadElementText(reader);
            }
            else if (ByteFormatter.In(reader.Name, new object[] { "Version", "DeleteMarker" })) {
              objects.Add(ParseVersion(reader));
            }
            else if (reader.Name == "CommonPrefixes") {
              // AddRange enumerates the lazy iterator at once, so the reader is past the closing
              // CommonPrefixes tag before the outer loop reads on; otherwise its Prefix children
              // would overwrite prefix.
              commonPrefixes.AddRange(ParseCommonPrefixes(reader));
            }
          }
          // The result is returned only at the closing ListVersionsResult tag, and nothing after
          // that tag is read.
          if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "ListVersionsResult") {
            return CreateResult(name, prefix, keyMarker, versionIdMarker, nextKeyMarker, nextVersionIdMarker, maxKeys, isTruncated,
            delimiter, objects, commonPrefixes);
          }
        }
      }

      // Reached when the stream ends before the closing ListVersionsResult tag.
      throw ClientLibException.Create(Resources.strFailedParsListBucketResult);
    }

    protected ObjectVersion ParseVersion(XmlReader reader) {
      string key = null;
      System.DateTime lastModified = System.DateTime.MinValue;
      string eTag = null;
      long size = 0;
      string storageClass = null;
      ACLPrincipal owner = null;
      string versionId = null;
      // IsLatest defaults to true when the element is missing.
      var isLatest = true;

      // Read before the loop because only now is the reader still on the opening Version or
      // DeleteMarker tag; calling with the reader anywhere else gives a wrong flag.
      var isDeleteMarker = reader.Name == "DeleteMarker";

      while (reader.Read()) {
        if (reader.NodeType == XmlNodeType.Element) {
          if (reader.Name == "Key") {
            key = ByteFormatter.ReadElementText(reader);
          }
          else if (reader.Name == "LastModified") {
            string s = ByteFormatter.ReadElementText(reader);
            // DateTime.Parse throws FormatException when the text is not a date it recognises.
            lastModified = System.DateTime.Parse(s);
          }
          else if (reader.Name == "ETag") {
            eTag = ByteFormatter.ReadElementText(reader);
          }
          else if (reader.Name == "Size") {
            size = long.Parse(ByteFormatter.ReadElementText(reader));
          }
          else if (reader.Name == "StorageClass") {
            storageClass = ByteFormatter.ReadElementText(reader);
          }
          else if (reader.Name =="VersionId") {
            versionId = ByteFormatter.ReadElementText(reader);
            // The literal text null becomes a null VersionId; MultiDeleteObject writes the same
            // literal for an empty version.
            if(versionId == "null") {
              versionId = null;
            }
          }
          else if (reader.Name == "IsLatest") {
            // Only the exact lowercase text true sets the flag, so True or 1 read as false.
            isLatest = ByteFormatter.ReadElementText(reader) == "true";
          }
          else if (reader.Name == "Owner") {
            owner = ACLPrincipal.Parse(reader, "Owner");
          }
        }
        if (reader.NodeType == XmlNodeType.EndElement) {
          // Closing tags of nested elements such as Key or Owner do not match and are passed over.
          if (ByteFormatter.In(reader.Name, new object[] { "Version", "DeleteMarker" })) {
            // VersionId, IsLatest and the delete-marker flag are set after creation because
            // CreateVersion takes none of them.
            var av = CreateVersion(key, lastModified, eTag, size, storageClass, owner);
            av.VersionId = versionId;
            av.IsLatest = isLatest;
            av.SetIsDeleteMarker(isDeleteMarker);
            return av;
          }
        }
      }
      // Reached when the input ends inside a Version or DeleteMarker element.
      throw ClientLibException.Create(Resources.strFailedParseContents);
    }

    /// <summary>
    /// A lazy iterator: the reader moves only as the caller enumerates, yielding each Prefix text
    /// until the closing CommonPrefixes tag.
    /// </summary>
    protected static IEnumerable<string> ParseCommonPrefixes(XmlReader reader) {
      while (reader.Read()) {
        if (reader.NodeType == XmlNodeType.Element && reader.Name == "Prefix") {
          yield return ByteFormatter.ReadElementText(reader);
        }
        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "CommonPrefixes") {
          yield break;
        }
      }
    }
  }
}
