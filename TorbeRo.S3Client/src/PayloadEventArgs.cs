/*
 * Event arguments carrying one DistributionEntity, fixed at construction because the setter is
 * private.
 */
using System;

public class PayloadEventArgs : EventArgs
{
    private DistributionEntity payload;

    public DistributionEntity GetPayload()
    {
        return payload;
    }

    private void SetPayload(DistributionEntity value)
    {
        payload = value;
    }

    public PayloadEventArgs(DistributionEntity value)
    {
        SetPayload(value);
    }
}
