/*
 * Holds a storage item's instance name, absolute path, file flag and size, and turns them back
 * into a live item by finding the instance with that name. Files are resolved with ResolveItem and
 * given the stored size when it is positive; folders come from OpenPath.
 */
namespace TorbeRo.Client.Command.CommandQueue.SaveObjects
{
    [System.Reflection.Obfuscation]
    public class IOBaseSaveObject
    {
        public string Instance { get; set; }
        public string AbsolutePath { get; set; }

        public bool IsFile { get; set; }

        public long Size { get; set; }

        protected StorageProviderBase FindInstance(InstanceList cloudInstances, string name)
        {
            // Takes the first instance whose settings Name equals the string by ordinal
            // comparison.
            StorageProviderBase instance = cloudInstances.Find(inst => inst.GetSettings().Name == name);
            if (instance == null)
            {
                throw new System.InvalidOperationException(string.Format("Unknown cloud instance: {0}", name));
            }

            return instance;
        }

        public virtual CloudNode CreateIOBaseObject(InstanceList cloudInstances)
        {
            try
            {
                var instance = FindInstance(cloudInstances, Instance);

                if (IsFile)
                {
                    IOFile obj = instance.ResolveItem(AbsolutePath, false);
                    // A Size of zero or less keeps whatever size the resolved file already has.
                    if (Size > 0)
                    {
                        obj.SetBaseSize(Size);
                    }

                    return obj;
                }

                return instance.OpenPath(AbsolutePath, false);
            }
            catch (System.Exception ex)
            {
                // Any failure, including an unknown instance name, is logged and yields null, so
                // callers must check for null.
                Logger.B(ex);
            }

            return null;
        }
    }
}
