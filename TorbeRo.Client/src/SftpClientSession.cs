/*
 * Subclasses the SBSimpleSftp client only to expose its protected FErrorCode field, cast to
 * SshErrorCode, through LastErrorCode.
 */
using TorbeRo.Client.SFTPClient;

internal class SftpClientSession : SBSimpleSftp.TElSimpleSFTPClient
{

    #region Constructors

    public SftpClientSession() : base()
    {
        
    }

    public SftpClientSession(SBUtils.TSBComponentBase aOwner)
        : base(aOwner)
    {
    }
    #endregion

    public SshErrorCode LastErrorCode
    {
        get
        {
            return (SshErrorCode)FErrorCode;
        }
    }

}
