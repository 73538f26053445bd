/*
 * Rebuilds a Glacier archive object from the named instance's settings, restores its size when one
 * was saved, and attaches the stored job ID.
 */
using CloudInstanceSet = InstanceList;
using System.Reflection;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue.SaveObjects;

namespace TorbeRo.S3Client.Glacier.Command
{
    [Obfuscation]
    public class GlacierArchiveSaveObject : IOBaseSaveObject
    {
        public string JobID { get; set; }

        public override CloudNode CreateIOBaseObject(CloudInstanceSet cloudInstances)
        {
            // The cast throws if the named instance is not GlacierClientSettings.
            var inst = (GlacierClientSettings) FindInstance(cloudInstances, Instance);
            ArchiveRecord obj = inst.A(AbsolutePath);
            if ((object) obj != null)
            {
                // A size of zero or less counts as unknown and is not applied.
                if (Size > 0)
                {
                    ((ArchiveObject) obj).A(Size);
                }
                obj.c(JobID);
            }
            else
            {
                LogFacade.ErrorFormat5("Glacier archive object is not created: {0}", AbsolutePath);
            }
            // When creation fails, null is returned after the error is logged.
            return obj;
        }
    }
}
