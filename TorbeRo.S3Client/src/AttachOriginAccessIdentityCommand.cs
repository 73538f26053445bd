/*
 * Wraps a change of server-side encryption on a storage item as a command. The constructor checks
 * its inputs, stores the request and may copy a source onto a file item, and Execute applies the
 * request's encryption later.
 */
using System;
using App.Strings;
using TorbeRo.Client.Command;

public class AttachOriginAccessIdentityCommand : S3CommandBase
{
    public AttachOriginAccessIdentityCommand(CloudNode item, EncryptionRequest request)
        : base(item, (IParentItem)null)
    {
        if (request == null)
            throw new ArgumentNullException(StringTable.GetString424());

        if (!(item is IStorageItem))
            throw new ArgumentException(StringTable.GetString425());

        Params = request;

        // The source is copied only when the request's object is an ObjectInfoBase and the item is
        // an S3FileItem. Other items pass the check, but Execute then does nothing for them.
        ObjectInfoBase info = ((OperationParams)request).GetObject() as ObjectInfoBase;
        if (info != null && item is S3FileItem)
            ((S3FileItem)item).SetSource(info.source);
    }

    public EncryptionRequest Request
    {
        get { return (EncryptionRequest)Params; }
    }

    protected override void Execute()
    {
        S3FileItem fileItem = Item as S3FileItem;
        if (fileItem != null)
            fileItem.ChangeEncryption(Request.GetEncryption(), this);
    }

    public override CommandType CommandType
    {
        get { return CommandType.ChangeServerSideEncryption; }
    }
}
